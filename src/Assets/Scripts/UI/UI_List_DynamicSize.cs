/*
 * Lays out a list of GameObjects in list order, stacking each one below the previous by its
 * measured size plus padding, either snapping into place or tweening there with iTween. The order
 * lives in objectList. The add, remove, move and swap methods only edit that list and do not lay
 * it out again, so callers must call Reposition or set repositionNow. A Reposition request made
 * before Start is deferred through repositionNow. Each layout records listSize and refreshes the
 * scrollbars of an enclosing CAScrollView.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_List_DynamicSize : MonoBehaviour
{
		public enum Arrangement
		{
				Horizontal,
				Vertical
		}

		public bool repositionNow;
		public bool hideInactive = true;

		public float verticalPadding;
		public float horizontalPadding;
		public bool moveInstant;
		public Vector3 startPosition = Vector3.zero;

		public List<GameObject> objectList = new List<GameObject> ();

		public float moveTime = 1.0f;
		public iTween.EaseType easyType = iTween.EaseType.easeInElastic;

		public float listSize;

		private bool mStarted = false;

		/// <summary>
		/// Nothing in this class assigns arrangement, so layouts always run vertically.
		/// </summary>
		Arrangement arrangement = Arrangement.Vertical;
	
		void Start ()
		{
				mStarted = true;
				Reposition ();
		}

		void Update ()
		{
		if (repositionNow) {
						repositionNow = false;
						Reposition ();
				}
		}

		public int GetIndex (GameObject go)
		{
				return objectList.IndexOf (go);
		}

		/// <summary>
		/// A GameObject already in the list is ignored rather than duplicated. List.Insert throws
		/// if index is outside 0..Count.
		/// </summary>
		public void AddGOToList (GameObject go, int index)
		{
		if (objectList.Contains (go)) {
						return;
				} else {
						objectList.Insert (index, go);
				}
		}

		public void RemoveGOFromList (GameObject go)
		{
				if (objectList.Contains (go)) {
						objectList.Remove (go);
				}
		}

		/// <summary>
		/// The index applies to the list after removal, so it must be at most Count-1 of the
		/// original list.
		/// </summary>
		public void SetGOIndex (GameObject go, int index)
		{
				if (!objectList.Contains (go))
						return;

				objectList.Remove (go);
				objectList.Insert (index, go);
		}

		/// <summary>
		/// newObject takes over the slot currObject held, for example index 2 stays index 2.
		/// </summary>
		public void Swap (GameObject currObject, GameObject newObject)
		{
				if (!objectList.Contains (currObject))
						return;

				int index = objectList.IndexOf (currObject);
				objectList.Remove (currObject);
				objectList.Insert (index, newObject);
		}
	
		/// <summary>
		/// Walks the items downward from y = 0, giving each item a band of its height plus
		/// verticalPadding. With heights of 40 and padding of 10, item 0 covers 0 to -50 and item 1
		/// covers -50 to -100, so pos.y = -60 returns 1. Any point above 0 returns 0. A point past
		/// the end returns the last index, and an empty list returns -1.
		/// </summary>
		public int IsOverIndex (Vector3 pos)
		{
				int index = -1;

		if (pos.y > 0)
						return 0;

				float currY = 0.0f;

				foreach (GameObject go in objectList) {
						index++;

						// Hidden inactive items still advance index but take up no vertical space.
						if (!NGUITools.GetActive (go) && hideInactive) {
								continue;
						}

						float prevY = currY;
			
						float middleY = currY;

						UI_DynamicListContainerSize dlc = go.GetComponent<UI_DynamicListContainerSize> ();
						UIWidget w = go.GetComponent<UIWidget> ();
						if (dlc != null) {
								middleY -= dlc.size.y;
						} else if (w != null) {
								middleY -= w.height;
						}
						middleY -= verticalPadding;

						if (pos.y <= prevY && pos.y > middleY) {
								return index;
						}

						currY = middleY;
				}
		
				return index;
		}
	
		public void Reposition ()
		{
		if (!mStarted) {
						repositionNow = true;
						return;
				}
		
				Vector3 currPos = startPosition;

		foreach (GameObject obj in objectList) {
						Transform t = obj.transform;

			// Skipped items take no space, so later items close the gap.
			if (!NGUITools.GetActive(t.gameObject) && hideInactive) {
								continue;
				}

			if (moveInstant) {
								t.localPosition = currPos;
						} else {
								iTween.MoveTo (t.gameObject, iTween.Hash ("position", currPos, "islocal", true, "time", moveTime, "easetype", easyType));
						}

						// A UI_DynamicListContainerSize size takes priority over the widget's own
						// size. An object with neither counts as zero size, so only the padding
						// separates it from the next item.
						Vector2 objectSize = Vector2.zero;
			
						UI_DynamicListContainerSize dlc = obj.GetComponent<UI_DynamicListContainerSize> ();
						UIWidget beg = obj.GetComponent<UIWidget> ();
			
						if (dlc != null) {
								objectSize = dlc.size;
						} else if (beg != null) {
								objectSize = beg.localSize;
						}

						if (arrangement == Arrangement.Horizontal) {
								currPos.x += (objectSize.x + horizontalPadding);
						} else if (arrangement == Arrangement.Vertical) {
								currPos.y -= (objectSize.y + verticalPadding);
						}
				}
					
				// With startPosition at zero and two items of height 40 with padding 10, currPos.y
				// ends at -100, giving a listSize of 100, trailing padding included.
				if (arrangement == Arrangement.Horizontal) {
						listSize = currPos.x;
				} else {
						listSize = -1 * currPos.y;
				}

				// Scrollbars are refreshed only after listSize has been updated, so the scroll
				// view sees the new length.
				CAScrollView scrollBar = NGUITools.FindInParents<CAScrollView> (gameObject);
		if (scrollBar != null)	{
						scrollBar.UpdateScrollbars (true);
				}
		}
}
