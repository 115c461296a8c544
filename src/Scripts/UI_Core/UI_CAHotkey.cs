/*
 * When keyCode is released, posts ForceClickOnButton with this object, unless an NGUI input field
 * has focus.
 */
using UnityEngine;

public class UI_CAHotkey : MonoBehaviour 
{
  public KeyCode keyCode;
  
  void Update ()
  {
    if (!UICamera.inputHasFocus)
    {
      if (keyCode == KeyCode.None)
        return;

      if (Input.GetKeyUp(keyCode))
      {
        NotificationCenter.DefaultCenter().PostNotification(this, "ForceClickOnButton", gameObject);
      }
    }
  }
}
