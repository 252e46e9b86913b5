using UnityEngine;

[AddComponentMenu("GUI/Book Click Absorber")]
public class BookClickAbsorber : MonoBehaviour {
	
	/// <summary>
	/// While the book is open, releasing input on this object closes it.
	/// </summary>
	void OnInputUp() {
		if(Book.Open == true) {
			// absorb the click and close the book
			Book.Open = false;
		}
	}
}
