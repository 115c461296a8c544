/*
 * Fills an NGUI popup list with the browser's current path list and navigates when the user picks
 * another entry. The list is rebuilt on PathListHasChanged and once at Start, and item 0 is shown
 * as the current value.
 */
using UnityEngine;

public class OpenSession_DirectoryPopup : MonoBehaviour {
    UIPopupListSN myPopup;
    private bool isChangingList = false;
	
	private void Start () {
        myPopup = GetComponent<UIPopupListSN>();
        EventDelegate.Add(myPopup.onChange, OnPathPopupListSelectionChange);
        NotificationCenter.DefaultCenter().AddObserver(this, "PathListHasChanged");
        PathListHasChanged();
	
	}
    //==============
    private void OnPathPopupListSelectionChange()
    {
        // The flag is raised while PathListHasChanged rewrites the list, so those value changes
        // don't trigger navigation.
        if ( isChangingList )   //  can't detect if changed by internal or external, blah!
        {
            return;
        }
        int changedIndex = myPopup.valueIndex;
		// Index 0 is the entry already shown, so only later entries rebuild the path.
		if(changedIndex > 0)
        	UniFileBrowserModelLogic.use.BuildPathList( changedIndex, true );
    }
    //==============
    private void PathListHasChanged()
    {
        isChangingList = true;
        myPopup.items.Clear();
        myPopup.items = new System.Collections.Generic.List<string>(CA_UFB_EventHandler.pathList);

        if (myPopup.items != null && myPopup.items.Count > 0)
        {
            myPopup.textLabel.text = myPopup.items[0];
            myPopup.value = myPopup.items[0];
        }

        isChangingList = false;
    }
}
