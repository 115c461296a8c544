/*
 * A button that makes its panel the active one in its group when clicked. It listens to
 * MultiPanel_Panel.OnPanelChange and shows itself white only while that panel is active, clear
 * otherwise.
 */
using UnityEngine;

public class MultiPanel_TriggerPanel : MonoBehaviour 
{

  public string panelGroupName;

  public string triggerPanelName;
  
  UIButton myButton;

  void Start ()
  {
    MultiPanel_Panel.OnPanelChange += HandleOnPanelChange;

    myButton = GetComponent<UIButton>();

    var activePanel = MultiPanel_Panel.CurrentPanel(panelGroupName);

    if ( activePanel == triggerPanelName)
    {
      SetButtonVisible(true);
    }
    else
    {
      SetButtonVisible(false);
    }
  }

  void OnDestroy ()
  {
    MultiPanel_Panel.OnPanelChange -= HandleOnPanelChange;
  }

  void HandleOnPanelChange (string groupName, string activePanelName)
  {
    if ( panelGroupName != groupName)
      return;

    var isVisible = (activePanelName == triggerPanelName) ? true : false;

    SetButtonVisible(isVisible);
  }

  void SetButtonVisible (bool isVisible)
  {
    // Only the resting color changes and the collider stays enabled, so a clear button can still
    // be clicked.
    myButton.defaultColor = isVisible ? Color.white : Color.clear;
    myButton.UpdateColor(false);
  }

  void OnClick ()
  {
    MultiPanel_Panel.SetPanelActive(panelGroupName, triggerPanelName);
  }
}
