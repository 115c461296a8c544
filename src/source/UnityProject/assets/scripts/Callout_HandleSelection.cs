/*
 * Shows a callout's selection state on its button and text input, and switches which of the two is
 * usable with the presenter's editing mode. Selection changes arrive as a "SelectionHasChanged"
 * notification. They are acted on only when the callout moves into or out of the selection, which
 * mIsSelected tracks. Selecting makes the button background opaque and focuses the input a tenth
 * of a second later; unselecting makes it transparent.
 */
using UnityEngine;
using ObvoRa;
using PelteTo;


public class Callout_HandleSelection : MonoBehaviour 
{
    public UIButton myButton;
    public UIInput myInput;
    Callout myCallout;
    Color defaultColor;

    bool mIsSelected = false;

    void Start()
    {
        defaultColor = myButton.defaultColor;
        myCallout = NGUITools.FindInParents<Callout>(gameObject);
        
        NotificationCenter.DefaultCenter().AddObserver(this, "SelectionHasChanged");
        SelectionHasChanged();

        PresenterController.use.OnEditingStateChange += HandleOnEditingStateChange;
        // The first editing-state check runs 0.1 seconds after Start.
        Invoke("HandleOnEditingStateChange", 0.1f );
    }

    void HandleOnEditingStateChange()
    {
        if(PresenterController.use.isEditing == true)
        {
            myInput.enabled = true;
            myButton.isEnabled = true;
        }
        else
        {
            // lose the pointer when you leave the mode

            if (UICamera.selectedObject == myInput.gameObject) 
            {
                UICamera.selectedObject = null;
            }   

            // Outside editing, zSpace keeps the button usable with the input off; other platforms
            // keep the input on and disable the button.
            if(ApplicationVariables.use.hardwarePlatform == ApplicationVariables.HardwarePlatform.zSpace)
            {
                myInput.enabled = false;
                myButton.isEnabled = true;
            }
            else
            {
                myButton.isEnabled = false;
                myInput.enabled = true;
            }
        }
    }
    
    void SelectionHasChanged()
    {
        if(CASelection.use.selection.Contains(myCallout.gameObject))
        {
            if ( mIsSelected == false )
            {
                DoSelection();
            }           
        }     
        else if ( mIsSelected == true )
        {
            DoUnSelection();
        }        
    }
    
    void DoSelection()
    {        
        // Only the alpha of the color captured at Start changes, so the button shows its original
        // color when selected and is transparent when not.
        defaultColor.a = 1.0f;
        myButton.defaultColor = defaultColor;
        myButton.UpdateColor(false);
        Invoke( "SetInputSelected", 0.1f );
        mIsSelected = true;
    }
    
    void DoUnSelection()
    {
        defaultColor.a = 0.0f;
        myButton.defaultColor = defaultColor;
        myButton.UpdateColor(false);
        mIsSelected = false;
    }
    
    void SetInputSelected()
    {
        myInput.isSelected = true;
    }

    void OnDestroy()
    {
        // PresenterController.use may already be gone when this is destroyed, so it is checked
        // before unsubscribing.
        if(PresenterController.use != null)
        {
            PresenterController.use.OnEditingStateChange -= HandleOnEditingStateChange;
        }        
    }
}
