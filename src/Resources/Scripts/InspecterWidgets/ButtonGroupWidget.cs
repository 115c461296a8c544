/*
 * Builds a row of group buttons from a map of names to colours, shows the add or edit mode button
 * or a no-groups placeholder, and sets its own width to fit. Group button clicks raise GroupClick
 * or GroupClick_Secondary with the button's name, depending on CAButtonType. All four mode buttons
 * raise OnModeClick.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BrideDor
{
	public class ButtonGroupWidget : InspectorWidget
	{
		public enum Mode {edit,add,none};
		public event System.Action<string> GroupClick;
		public event System.Action<string> GroupClick_Secondary;
		public event System.Action OnModeClick;

		public GameObject buttonPrefab;
		public GameObject editGroupsButton;
	    public GameObject noGroupsButton_Edit;
		public GameObject addGroupButton;
		public GameObject noGroupsButton_Add;
		public GameObject noGroups;
		
		public Mode mode = Mode.add;
		
		private List<GameObject> currentGroupButtons = new List<GameObject>();
	
      void Start()
      {
			UIEventListener.Get( noGroupsButton_Edit ).onClick += OnModeBtnClick;
			UIEventListener.Get( editGroupsButton ).onClick += OnModeBtnClick;
			UIEventListener.Get( addGroupButton ).onClick += OnModeBtnClick;
			UIEventListener.Get( noGroupsButton_Add ).onClick += OnModeBtnClick;
      }
		
		public void MakeButtons(Dictionary<string, Color> buttons)
		{
			// Old buttons are unsubscribed and destroyed before rebuilding, so repeated calls
			// leave neither stale buttons nor extra handlers.
			foreach(GameObject go in currentGroupButtons)
			{
				UIEventListener.Get( go ).onClick -= OnBtnClick;
				Destroy(go);
			}
			
			currentGroupButtons.Clear();
			
			// Buttons sit at y 32 and are placed 105 apart: 100 for the button plus a 5 gap.
			Vector3 nPos = Vector3.zero;
			nPos.y = 32;
			
			foreach(string s in buttons.Keys)
			{
				GameObject gB = NGUITools.AddChild(gameObject, buttonPrefab);
				gB.transform.localPosition = nPos;
				nPos.x += 105;
				currentGroupButtons.Add(gB);
				
				SimpleButtons sB = gB.GetComponent<SimpleButtons>();
				
				// The key is passed to SetupButton both raw and localized. The localized text is
				// the label.
				string localS = I2.Loc.ScriptLocalization_CS.Get( s );
				
				sB.SetupButton( s, localS, new Vector2(100,48), buttons[s] );
				UIEventListener.Get( gB ).onClick += OnBtnClick;
			}
			
			// An empty map gives width 100, and the mode picks which placeholder is shown.
			if(currentGroupButtons.Count == 0)
			{
				width = 100;
				
				if( mode == Mode.add )
				{
					noGroupsButton_Add.SetActive(true);
            		noGroupsButton_Edit.SetActive(false);
					noGroups.SetActive(false);
				}
				else if( mode == Mode.edit )
				{
					noGroupsButton_Add.SetActive(false);
            		noGroupsButton_Edit.SetActive(true);
					noGroups.SetActive(false);
				}
				else if( mode == Mode.none )
				{
					noGroupsButton_Add.SetActive(false);
            		noGroupsButton_Edit.SetActive(false);
					noGroups.SetActive(true);
				}
				
				editGroupsButton.SetActive(false);
				addGroupButton.SetActive(false);
			 
			}
			else
			{
				if( mode == Mode.add )
				{
					addGroupButton.SetActive(true);
					editGroupsButton.SetActive(false);
				}
				else if( mode == Mode.edit )
				{
					addGroupButton.SetActive(false);
					editGroupsButton.SetActive(true);
				}
				
				noGroupsButton_Add.SetActive(false);
				noGroupsButton_Edit.SetActive(false);
				noGroups.SetActive(false);
				
				// Three buttons give 300 plus 10 for the gaps, which is 310. In add or edit mode,
				// 30 more for the mode button makes 340.
				width = 100 * currentGroupButtons.Count + 5 * (currentGroupButtons.Count - 1);
				
				if( mode != Mode.none )  width += 30;
				
				
			}
			
			
		}
		
		void OnBtnClick( GameObject go )
		{
			// A click that is neither primary nor secondary raises nothing.
			if ( CAButtonType.IsPrimary() )
			{
				if( GroupClick != null ) GroupClick( go.name );
			}
			else if( CAButtonType.IsSecondary() )
			{
				if( GroupClick_Secondary != null ) GroupClick_Secondary( go.name );
			}
		}
		void OnModeBtnClick( GameObject go )
		{
			if( OnModeClick != null ) OnModeClick();
		}
	}
}
