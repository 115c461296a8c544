/*
 * Shows one panel per named group. A static dictionary maps each group to its active panel name,
 * and SetPanelActive updates it and raises OnPanelChange. Every MultiPanel_Panel subscribes in
 * Start and sets its initial visibility from the current entry. After that it shows itself only
 * when the event names both its group and its panel. A group has to be added with AddGroup before
 * SetPanelActive has any effect on it.
 */
using UnityEngine;

public class MultiPanel_Panel : MonoBehaviour 
{
  public string myPanelGroup;
  public string myPanelName;
  public static event System.Action<string, string> OnPanelChange;  //this group changed over to new panel

  public static string CurrentPanel (string groupName)
  {
    // For an unknown group, TryGetValue sets r to null, overwriting the "NA" default, so null is
    // returned.
    var r = "NA";
    activePanelForGroup.TryGetValue(groupName, out r);
    return r;
  }

  /// <summary>
  /// Unknown groups and repeats of the current panel are ignored and raise no event.
  /// </summary>
  public static void SetPanelActive(string groupName, string panelName)
  {
    string currName;
    if (activePanelForGroup.TryGetValue(groupName, out currName))
    {
      if (currName != panelName)
      {
        activePanelForGroup[groupName] = panelName;
        
        if (OnPanelChange != null)
          OnPanelChange(groupName, panelName);
      }
    }
  }

  static System.Collections.Generic.Dictionary<string, string> activePanelForGroup = 
                                            new System.Collections.Generic.Dictionary<string,string>();

  public static void AddGroup(string groupName, string initialPanel)
  {
    if (!activePanelForGroup.ContainsKey(groupName))
    {
      // Seeds the group with "NA" so that the SetPanelActive call below sees a change and raises
      // OnPanelChange.
      activePanelForGroup.Add(groupName, "NA");
      SetPanelActive(groupName, initialPanel);
    }
    else
    {
      Debug.Log("MultiPanel group already exists");
    }
  }

  public static void RemoveGroup(string groupName)
  {
    if (activePanelForGroup.ContainsKey(groupName))
    {
      activePanelForGroup.Remove(groupName);
    }
  }

  UIPanel myPanel;

  void Start ()
  {
    myPanel = GetComponent<UIPanel>();

    OnPanelChange += HandleOnPanelChange;

    var activePanel = CurrentPanel(myPanelGroup);

    if ( activePanel == myPanelName)
    {
      SetPanelVisible(true);
    }
    else
    {
      SetPanelVisible(false);
    }
  }

  void OnDestroy ()
  {
    OnPanelChange -= HandleOnPanelChange;
  }

  void HandleOnPanelChange (string groupName, string newActivePanel)
  {
    if ( groupName != myPanelGroup)
      return;

    if ( newActivePanel == myPanelName)
    {
      SetPanelVisible(true);
    }
    else
    {
      SetPanelVisible(false);
    }
  }

  void SetPanelVisible (bool isVisible)
  {
    myPanel.alpha = isVisible ? 1: 0;
    // Deactivation does not unsubscribe; the handler is removed only in OnDestroy, so a hidden
    // panel can show itself again.
    gameObject.SetActive(isVisible);
  }


}
