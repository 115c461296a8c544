using UnityEngine;
using System.Collections.Generic;

public class SetAllButtonsEnabledState : MonoBehaviour 
{
  List<UIButton> buttons = new List<UIButton>();
  
  void Awake ()
  {
    var b = GetComponents<UIButton>();
    buttons = new List<UIButton>(b);
  }
  
  public void SetButtonsEnabled (bool isEnabled)
  {
    foreach (var b in buttons)
    {
      b.isEnabled = isEnabled;
      
      // UIButton.OnEnable resets the state.  we always reset our buttons to proper
      // state here so that the normal color gets set properly.  This fixes a bug
      // with optimized button color
      if (isEnabled)
      {
        b.SetState(UIButtonColor.State.Normal, false);
      }
      else
      {
        b.SetState(UIButtonColor.State.Disabled, false);
      }
    }
  }
  
}
