/*
 * Holds a size that the parent UI_List_DynamicSize reads when laying out its entries. The size is
 * seeded from the BoxCollider, and the list is asked to lay out again whenever the size changes.
 */
using UnityEngine;

public class UI_DynamicListContainerSize : MonoBehaviour
{
		private UI_List_DynamicSize myList;
		private Vector2 mySize = Vector2.zero;
	
		public Vector2 size
		{
			get { return mySize; }
		}

		// Use this for initialization
		void Start ()
		{
		myList = NGUITools.FindInParents<UI_List_DynamicSize> (gameObject);
	
					BoxCollider col = GetComponent<BoxCollider> ();
					if (col != null) {
				mySize = new Vector2 (col.size.x, col.size.y);
		}

		// A zero size or a missing list skips the first relayout.
		if (mySize != Vector2.zero && myList != null) {
						myList.Reposition ();
				}
		}

		public void SetMySize (Vector2 size)
		{
		// Unchanged values return early, because every change lays out the whole list again.
		if (mySize == size)
						return;

				mySize = size;
		if (myList != null) {
						myList.Reposition ();
				}
		}

		public void SetMyHeight (int height)
		{
		if (mySize.y == height)
						return;

		mySize.y = height;
		if (myList != null)	{
						myList.Reposition ();
				}
		}


		public void SetMyWidth (int width)
		{
		if (mySize.x == width)
						return;

		mySize.x = width;
		if (myList != null)
						myList.Reposition ();
		}
}
