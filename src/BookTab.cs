/*
 * Names the four tabs a book view can show: journal, map, clues and flowers.
 */
using UnityEngine;

public enum BookTab
{
	JOURNAL,
	MAP,
	CLUES,
	FLOWERS,
}
