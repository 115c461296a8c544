/*
 * Swaps the target sprite's name among the configured images based on the collider's enabled
 * state, the toggled flag, and the pressed and hover flags. NGUI's OnHover, OnPress and OnClick
 * messages set those flags, and each of them, like OnEnable, then calls UpdateImage. UpdateImage
 * picks one name and resizes the sprite to its pixel size. Disabling through isEnabled also clears
 * isToggled.
 */
using UnityEngine;

// A simple toggle button.  It swaps the target sprite between normal, hover,
// pressed and disabled images, with separate images for the toggled state.
[ExecuteInEditMode]
public class UIToggleButton : MonoBehaviour
{
  public UISprite target;
  
  public string normalSprite;
  public string hoverSprite;
  public string pressedSprite;
  public string normalSprite_toggled;
  public string hoverSprite_toggled;
  public string pressedSprite_toggled;
  public string disabledSprite;
  
  public bool isToggled;
  
  public event System.Action OnToggle;

  private bool _isPressed;

  private bool _isHovered;
  
  /// <summary>
  /// Enabled state lives on the collider. With no collider the getter returns false and the setter
  /// does nothing, so the sprite stays on disabledSprite.
  /// </summary>
  public bool isEnabled
  {
    get
    {
      Collider col = GetComponent<Collider>();
      return (col != null && col.enabled);
    }
    set
    {
      Collider col = GetComponent<Collider>();
      
      if (col == null)
        return;
      
      if (!value && isToggled)
        isToggled = false;
      
      // Only a real change of the collider's state refreshes the image.
      if (col.enabled != value)
      {
        col.enabled = value;
        UpdateImage();
      }
    }
  }
  
  void Awake ()
  {
    // use child sprite if one isn't specified
    if (target == null)
    {
      target = GetComponentInChildren<UISprite>();
    }
  }
  
  void OnEnable ()
  {
    UpdateImage();
  }
  
  void UpdateImage ()
  {
    if (target == null)
    {
      return;
    }
    
    // disabledSprite is the default, and it is kept whenever the collider is off or missing.
    string targetImage = disabledSprite;
    
    if (isEnabled)
    {
      if (isToggled)
      {
        if (_isPressed)
        {
          targetImage = pressedSprite_toggled;
        }
        else
        {
          targetImage = _isHovered
                            ? hoverSprite_toggled
                            : normalSprite_toggled;
        }
      }
      else
      {
        targetImage = _isPressed
                            ? pressedSprite
                            : _isHovered
                              ? hoverSprite
                              : normalSprite;
      }
    }
    
    target.spriteName = targetImage;
    target.MakePixelPerfect();
  }
  
  void OnHover (bool isOver)
  {
    _isHovered = isOver;
    UpdateImage();
  }

  void OnClick ()
  {
    // The flag flips before OnToggle fires, so handlers read the new state.
    isToggled = !isToggled;
    
    if (OnToggle != null)
      OnToggle();
    
    UpdateImage();
  }

  void OnPress (bool pressed)
  {
    _isPressed = pressed;
    UpdateImage();
  }
}
