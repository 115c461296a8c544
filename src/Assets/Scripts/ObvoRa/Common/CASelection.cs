/*
 * Holds the selected scene GameObjects under a single category and announces changes through a
 * SelectionHasChanged notification, which it also observes to timestamp each change. Set and
 * SetByList are blocked outside editor mode, and leaving editor mode clears the selection. Clicks,
 * slide changes and some background presses also clear it.
 */
using UnityEngine;
using System.Collections.Generic;
using PelteTo;
using System;

namespace ObvoRa
{
	public class CASelection : Controller
	{
		public enum SelectionType
		{
			none,
			anatomy,
			landmark,
			note,
			callout
		}
		
		private float selectionChangeTime = 0.0f;
		
		private bool _allowSelection = true;
		/// <summary>
		/// Setting the value it already has returns early, so no extra Clear or notification is
		/// posted.
		/// </summary>
		public bool allowSelection
		{
			get
			{
				return _allowSelection;
			}
			set
			{
				if(value == allowSelection)
				{
					return;
				}
				_allowSelection = value;
				
				if(_allowSelection == false)
				{
					Clear();
				}
			}
		}
		
		private static CASelection _use;
		
		public static CASelection use
		{
			get
			{
				if(!_use)
				{
					if(rootGO == null)
					{
						return null;
					}
					_use = rootGO.AddComponent<CASelection>();
				}

				return _use;
			}
		}
		
		public List<GameObject> selection = new List<GameObject>();
		
		public SelectionType selectionType = SelectionType.none;
		
		/// <summary>
		/// Seconds since the last SelectionHasChanged notification, measured with Time.time.
		/// </summary>
		public float timeSinceSelectionChange
		{
			get
			{
				return Time.time - selectionChangeTime;
			}
		}
		
		void Awake()
		{
			_use = this;
		}
		
		void Start()
		{
			NotificationCenter.DefaultCenter().AddObserver(this, "PressOnBackground");
			NotificationCenter.DefaultCenter().AddObserver(this, "SelectionHasChanged");
			NotificationCenter.DefaultCenter().AddObserver(this, "SetToSlide");
			
			ViewerEditorController.use.OnChange += HandleOnViewerEditorChange;
			
			selectionChangeTime = 0.0f;

			HandleOnViewerEditorChange();
		}

		void HandleOnViewerEditorChange()
		{
			allowSelection = ViewerEditorController.use.isInEditorMode;
		}

		void OnClick()
		{
			Clear();
		}
		
		void SetToSlide()
		{
			Clear();
		}
		
		void SelectionHasChanged(Notification n)
		{
			selectionChangeTime = Time.time;
		}
		
		void PressOnBackground(Notification n)
		{
			if(!_allowSelection)
			{
				return;
			}
			if(selection.Count > 0)
			{
				// Only touch IDs -1, 10 and 20 clear the selection; any other ID leaves it
				// untouched.
				if((UICamera.currentTouchID == -1) || (UICamera.currentTouchID == 10) || (UICamera.currentTouchID == 20))
				{
					Clear();
				}
			}
		}
		
		public void Remove(GameObject go)
		{
			if(selection.Contains(go))
			{
				selection.Remove(go);
				
				// The category goes back to none only once the last object is removed.
				if(selection.Count == 0)
				{
					selectionType = SelectionType.none;
				}
				
				PostChange();
			}
		}
		
		public void Set(GameObject go, SelectionType type)
		{
			if(_allowSelection == false)
			{
				return;
			}
			// The list is emptied before the null check, so a null argument leaves it empty, posts
			// no change and keeps the old category.
			selection.Clear();
			if(go == null)
			{
				Debug.Log("Cannot set empty GO as selection");
				return;
			}
			
			selection.Add(go);
			selectionType = type;
			
			PostChange();
		}
		
		public void SetByList(List<GameObject> gos, SelectionType type)
		{
			if(_allowSelection == false)
			{
				return;
			}
			// Keeps the caller's list object itself, so later Clear or Remove calls modify that
			// same list.
			selection = gos;
			selectionType = type;
			
			PostChange();
		}
		
		public void Clear()
		{
			selection.Clear();
			
			selectionType = SelectionType.none;
			
			PostChange();
		}
		
		public void PostChange()
		{
			NotificationCenter.DefaultCenter().PostNotification(this, "SelectionHasChanged");
		}
	}
}
