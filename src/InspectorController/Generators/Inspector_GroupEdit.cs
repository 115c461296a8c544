/*
 * Edits one tag group, named by startingGroupName, which the general panel sets through the static
 * use reference before raising showGroupEditInspector. ShowWidgets builds a name field, Delete and
 * Clear actions, a color swatch row and a done button, and each of them acts on startingGroupName
 * through TagsController. Renames keep names unique by appending a counter, and they update
 * startingGroupName so later color, clear and delete actions follow the renamed group. Done and
 * Delete close the panel by clearing the show flag.
 */
using UnityEngine;

using ObvoRa;
using PelteTo;


namespace BrideDor {
public class Inspector_GroupEdit : InspectorPanel 	{
	/// <summary>
	/// Assigned in Awake, so other panels can reach this instance once it has awoken.
	/// </summary>
	public static Inspector_GroupEdit use;
	
	private ObjectLabelWidget labelWidget;
	private ActionsWidget actionWidget;
	private AppearanceWidget appearanceWidget;
	private InspectorDoneButton doneButton;
	
	/// <summary>
	/// Holds the group's current name and is rewritten on every rename.
	/// </summary>
	public string startingGroupName;
	
	public Inspector_GroupEdit ()
	{
	}
	
	void Awake ()
	{
		use = this;
	}
	
	public override void Start() {
		// The panel type is assigned before base.Start so it is already in place when the shared
		// startup runs.
		myPanelType = InspectorController.ShownPanel.editGroup;
		base.Start ();
	}
	
	void HandleOnAnyPress (bool isPress)
	{
		if ( isPress && isShown ) {
			if ( UICamera.lastHit.transform == null || UICamera.lastHit.transform.gameObject.layer != this.gameObject.layer ) {
				Invoke("WaitAndClearFlag", 0.1f );
			}
		}
	}
	
	
	void WaitAndClearFlag ()
	{
		InspectorController.use.showGroupEditInspector = false;
	}
	
	
	/// <summary>
	/// Widgets are added in this order, and the list is laid out once after the last one.
	/// </summary>
	public override void ShowWidgets() {
		
		SetupObjectLabelWidget ();
		
		SetupActionWidget ();
		
		SetupAppearanceWidget ();
		
		SetupDoneButton ();
		
		
		InspectorWidgetScrollContainer.use.DoListLayout();
	}
	
	
	void SetupActionWidget ()
	{
		GameObject panelGO = InspectorController.use.AddWidget(InspectorController.use.actionWidgetPrefab);
		actionWidget = panelGO.GetComponent<ActionsWidget>();
		panelGO.transform.localPosition = new Vector3(0,0,0);
		
		actionWidget.containerLabel = I2.Loc.ScriptLocalization_CS.Get("Actions");
		actionWidget.AddButton("Delete","Trash", "Delete Group" );
		actionWidget.AddButton("Clear", "Clear", "Clear Group");
		
		actionWidget.OnButtonClick += OnActionButtonClick;
		
		// Pop this in
		UIWidget widget = panelGO.GetComponent<UIWidget>();
		widget.alpha = 0;
		myWidgets.Add (widget);
	}
	
	
	/// <summary>
	/// Delete closes the panel because its group no longer exists, while Clear leaves it open on
	/// the emptied group.
	/// </summary>
	void OnActionButtonClick(string buttonName) {
		
		if ( buttonName == "Delete" ) {
			TagsController.Instance.DeleteTag(startingGroupName);
			InspectorController.use.showGroupEditInspector = false;
		} else if ( buttonName == "Clear" ) {
			TagsController.Instance.ClearGroup(startingGroupName);
		}
		
	}


    void SetupObjectLabelWidget()
    {
        GameObject panelGO = InspectorController.use.AddWidget(InspectorController.use.labelWidgetPrefab);
        labelWidget = panelGO.GetComponent<ObjectLabelWidget>();
        panelGO.transform.localPosition = new Vector3(0, 0, 0);

        labelWidget.containerLabel = I2.Loc.ScriptLocalization_CS.Get("Group Name");
        labelWidget.allowTextInput = true;

        labelWidget.SetInitialText(startingGroupName, true);

        // Listen for change events.
        NotificationCenter.DefaultCenter().AddObserver(this, "LabelChange");
        NotificationCenter.DefaultCenter().AddObserver(this, "LabelLostFocus");


        UIWidget widget = panelGO.GetComponent<UIWidget>();
        widget.alpha = 0;
        myWidgets.Add(widget);

    }


    /// <summary>
    /// Removes the two label observers added in SetupObjectLabelWidget.
    /// </summary>
    void OnDestroy ()
    {
        NotificationCenter.DefaultCenter().RemoveObserver(this, "LabelChange");
        NotificationCenter.DefaultCenter().RemoveObserver(this, "LabelLostFocus");
    }


    /// <summary>
    /// Typing the current name returns early, so the group is not detected as a clash with itself
    /// and given a suffix. Otherwise the loop tests the bare name and then suffixes 1, 2 and so on.
    /// With "Bones" and "Bones1" already taken, the name becomes "Bones2", and the field is
    /// rewritten to show it.
    /// </summary>
    void LabelChange(Notification n)
    {
        string theName = (string)n.data;

        if (theName == startingGroupName)
        {
            return;
        }

        string testName = theName;
        int count = 0;
        while ( TagsController.Instance.DoesTagExist(testName) ) {
            count++;
            testName = theName + count.ToString();
        }

        if (count > 0 && labelWidget != null)
        {
            labelWidget.SetInitialText(testName, false);
        }

        // Tell the Controller to apply the new name...
        TagsController.Instance.ChangeGroupName(startingGroupName, testName);
        // Later edits compare against and rename from this new name.
        startingGroupName = testName;
    }


    /// <summary>
    /// Called when the name field loses focus and calls ResetUndoCheck on TagsController.
    /// </summary>
    void LabelLostFocus(Notification n)
    {
        TagsController.Instance.ResetUndoCheck();
    }


	/// <summary>
	/// All six swatches share saturation 0.337 and brightness 0.855, and only the hue changes
	/// between them, from 0 for Red to 0.9 for Pink.
	/// </summary>
	void SetupAppearanceWidget ()
	{
		GameObject panelGO = InspectorController.use.AddWidget(InspectorController.use.appearanceWidgetPrefab);
		appearanceWidget = panelGO.GetComponent<AppearanceWidget>();
		panelGO.transform.localPosition = new Vector3(0,0,0);
		
		appearanceWidget.containerLabel = I2.Loc.ScriptLocalization_CS.Get("Color");
		appearanceWidget.showTransparentSlider = false;
		
		HSBColor color = new HSBColor(0f, 0.337f, 0.855f);
        appearanceWidget.AddSwatch(color.ToColor(), "Red");
        color.h = 0.1f;
        appearanceWidget.AddSwatch(color.ToColor(), "Orange");
        color.h = 0.275f;
        appearanceWidget.AddSwatch(color.ToColor(), "Green");
        color.h = 0.564f;
        appearanceWidget.AddSwatch(color.ToColor(), "Blue");
        color.h = 0.78f;
        appearanceWidget.AddSwatch(color.ToColor(), "Purple");
        color.h = 0.9f;
        appearanceWidget.AddSwatch(color.ToColor(), "Pink");
		
		appearanceWidget.SetColor += HandleSetColor;
		
		UIWidget widget = panelGO.GetComponent<UIWidget>();
		widget.alpha = 0;
		myWidgets.Add (widget);
	}
	
	/// <summary>
	/// Applies the color to whatever name the group has now, including after a rename.
	/// </summary>
	void HandleSetColor (Color color)
	{
		TagsController.Instance.SetGroupColor (startingGroupName, color);
	}
	
	void SetupDoneButton ()
	{
		GameObject panelGO = InspectorController.use.AddWidget(InspectorController.use.doneButtonePrefab);
		doneButton = panelGO.GetComponent<InspectorDoneButton>();
		panelGO.transform.localPosition = new Vector3(0,0,0);
		
		
		doneButton.ClickOnDone += ClickOnDone;
		
		UIWidget widget = panelGO.GetComponent<UIWidget>();
		widget.alpha = 0;
		myWidgets.Add (widget);
	}
	
	/// <summary>
	/// Closes the editor by clearing the same flag the general panel set to open it.
	/// </summary>
	void ClickOnDone ()
	{
		InspectorController.use.showGroupEditInspector = false;
	}
}

}
