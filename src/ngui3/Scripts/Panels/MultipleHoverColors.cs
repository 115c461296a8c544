/*
 * Gives a button one hover color while its UI_ToggleEvent is toggled and another while it is not.
 * It registers for the toggle's OnToggle notification and reapplies the color each time, starting
 * once in Start.
 */
using UnityEngine;

public class MultipleHoverColors : MonoBehaviour 
{
  public UIButton button;
  
  public Color onHover;
  
  public Color offHover;
  
  UI_ToggleEvent toggle;

  void Start ()
  {
    if ( toggle == null)
    {
      toggle = button.GetComponent<UI_ToggleEvent>();
    }

    if ( toggle != null && !toggle.notify.Contains(gameObject ))
    {
      toggle.notify.Add(gameObject);
    }

    OnToggle();
  }

  void OnToggle ()
  {
    if (toggle.isToggled)
    {
      button.hover = onHover;
    }
    else
    {
      button.hover = offHover;
    }

    button.UpdateColor(true);
  }
}
