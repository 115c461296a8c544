/*
 * Drives a button's look by tweening tweenTarget's color and scale from its enabled, active,
 * pressed and hover flags. Each flag's setter does nothing on an unchanged value; otherwise it
 * calls UpdateButton, which picks one color and scale. Being active hides the tooltip and blocks
 * showing it, and the tooltip fades and shrinks through its own tweens. Awake picks up the
 * widget's starting color and snaps to the initial state without animating.
 */
using UnityEngine;
using PelteTo;

// A generic toggle button.  This works by tweening the color and scale of its tween target.

public class UI_CAButton : MonoBehaviour
{
  public float duration = 0.2f;
  public GameObject tweenTarget;
  
  public event System.Action<bool> OnActiveStateChange;
  
  // These will handle the toggle state of this button
  #region --- ACTIVE ---
  private bool _isActive;
  /// <summary>
  /// OnActiveStateChange fires with the new value before the tooltip and the visuals update.
  /// </summary>
  public bool isActive
  {
    get { return _isActive; }
    set
    {
      if (_isActive != value)
      {
        _isActive = value;
        
        if (OnActiveStateChange != null)
        {
          OnActiveStateChange(_isActive);
        }
        
        // if we are active, make sure we aren't displaying the tooltip
        if (_isActive && _showToolTip)
        {
          _showToolTip = false;
          UpdateTooltip();
        }
        
        UpdateButton(false);
      }
    }
  }

  /// <summary>
  /// Scales are fixed in code, and only the pressed state differs, shrinking the target to 90%.
  /// </summary>
  float defaultScale = 1;
  float hoverScale = 1;
  float pressedScale = 0.9f;
  float activeScale = 1;
  
  /// <summary>
  /// Not public, because Awake copies it from the target widget's color; it stays white when the
  /// target has no widget.
  /// </summary>
  Color defaultColor = Color.white;
  public Color hoverColor = Color.white;
  public Color pressColor = Color.white;
  public Color activeColor = Color.white;
  public Color hoverColor_active = Color.white;
  public Color pressedColor_active = Color.white;
  public Color disabledColor = Color.white;
  
  private bool _isPressed;
  private bool _isHover;
  #endregion
  
  #region --- TOOLTIP ---
  private bool _showToolTip;
  
  #endregion
  
  #region --- INIT ---
  void Awake ()
  {
    if (tweenTarget == null)
      tweenTarget = gameObject;
    
    // get the color in case they were configured through NGUI
    UIWidget sprite = tweenTarget.GetComponent<UIWidget>();
    
    if (sprite != null)
    {
      defaultColor = sprite.color;
    }
    
    // isEnabled's setter toggles this collider, so the object is expected to carry a BoxCollider.
    myCollider = GetComponent<BoxCollider>();
    
    // Passing true jumps straight to the end state, so the button starts without a visible tween.
    UpdateButton(true);
  }
  #endregion
  
  #region --- TOOLTIP ---
  // Common tooltip objects
  public GameObject toolTip = null;
  Vector3 ttShownScale = new Vector3(1, 1, 1);
  /// <summary>
  /// A hidden tooltip is 20% size and fully transparent; a shown one is full size and opaque.
  /// </summary>
  Vector3 ttHiddenScale = new Vector3(0.2f, 0.2f, 0.2f);
  Color ttShownColor = new Color(1, 1, 1, 1);
  Color ttHiddenColor = new Color(1, 1, 1, 0);
  
  
  /// <summary>
  /// A request to show while active is dropped, but UpdateTooltip still runs and plays the hide
  /// tweens.
  /// </summary>
  public bool showToolTip
  {
    get
    {
      return _showToolTip;
    }
    set
    {
      if (_showToolTip != value)
      {
        _showToolTip = value;
        
        if (isActive && _showToolTip)
        {
          _showToolTip = false;
        }
        
        UpdateTooltip();
      }
    }
  }
  
  void UpdateTooltip ()
  {
    if (toolTip == null)
      return;
    
    if (_showToolTip)
    {
      TweenColor.Begin(toolTip, duration, ttShownColor);
      TweenScale.Begin(toolTip, duration, ttShownScale);
    }
    else
    {
      TweenColor.Begin(toolTip, duration, ttHiddenColor);
      TweenScale.Begin(toolTip, duration, ttHiddenScale);
    }
  }
  #endregion
  
  #region --- MECHANICS ---
  public bool isPressed
  {
    get
    {
      return _isPressed;
    }
    set
    {
      if (_isPressed != value)
      {
        _isPressed = value;
        UpdateButton(false);
      }
    }
  }
  
  public bool isHover
  {
    get
    {
      return _isHover;
    }
    set
    {
      if (_isHover != value)
      {
        _isHover = value;
        UpdateButton(false);
      }
    }
  }
  
  private bool _isEnabled = true;
  private BoxCollider myCollider;
  public bool isEnabled
  {
    get
    {
      return _isEnabled;
    }
    set
    {
      if(_isEnabled != value)
      {
        _isEnabled = value;
        myCollider.enabled = _isEnabled;
        
        // Disabling writes the backing field directly, so OnActiveStateChange is not raised and
        // the tooltip is not touched.
        if(!_isEnabled)
          _isActive = false;
        
        UpdateButton(false);
      }
    }
  }
  
  public void UpdateButton (bool immediate)
  {
    Color targetColor = Color.white;
    float scale = 1;
    
    // Disabled overrides all other states, then pressed outranks hover, and hover outranks
    // resting. Each state has its own active and inactive color, while both share the same scales.
    if (isEnabled)
    {
      if (isActive)
      {
        if (isPressed)
        {
          targetColor = pressedColor_active;
          scale = pressedScale;
        }
        else if (isHover)
        {
          targetColor = hoverColor_active;
          scale = hoverScale;
        }
        else
        {
          targetColor = activeColor;
          scale = activeScale;
        }
      }
      else
      {
        if (isPressed)
        {
          targetColor = pressColor;
          scale = pressedScale;
        }
        else if (isHover)
        {
          targetColor = hoverColor;
          scale = hoverScale;
        }
        else
        {
          targetColor = defaultColor;
          scale = defaultScale;
        }
      }
    }
    else
    {
      targetColor = disabledColor;
      scale = defaultScale;
    }
    
    if (tweenTarget)
    {
      var tColor = TweenColor.Begin(tweenTarget, duration, targetColor);
      var tScale = TweenScale.Begin(tweenTarget, duration, scale * Vector3.one);
      
      // For an immediate update the end values are written at once and the tween components
      // disabled, so nothing animates.
      if (immediate)
      {
        tColor.color = targetColor;
        tColor.enabled = false;
        
        tScale.scale = scale * Vector3.one;
        tScale.enabled = false;
      }
    }
  }
  #endregion
}
