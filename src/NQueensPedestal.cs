/*
 * Off-board parking spot for a queen; the puzzle sets and clears Occupied.
 */
using UnityEngine;

public class NQueensPedestal : MonoBehaviour {
	public bool Occupied { get; set; }
}
