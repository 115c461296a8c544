using UnityEngine;
using System;

namespace PelteTo
{
  /// <summary>
  /// NGUI events are handled by the joint handling of UICamera and any widget/collider
  /// object.  Until now, you'd have to add your custom scripts to the collider objects
  /// themselves, and then pass any relevant infomation to the interested party (Not a bad
  /// approach).  Alternatively, you could have everything fall through to a custom UICamera,
  /// but this would often break Tooltips and other interactions.  Now, this automatically
  /// creates a GenericEventHandler, registers it with UICamera and forwards all events.
  /// </summary>
  public class GenericEventHandler : MonoBehaviour 
  {
    public event Action<bool> OnAnyHover;
    public event Action<bool> OnAnyPress;
    public event Action OnAnyClick;
    public event Action OnAnyDoubleClick;
    public event Action<Vector2> OnAnyDrag;
    public event Action<float> OnAnyScroll;
    
    static GenericEventHandler _use;
    public static GenericEventHandler use
    {
      get
      {
        if (!_use)
          Init();
        return _use;
      }
    }
    
    public static void Init()
    {
      if (_use != null)
        return;
      
      var go = new GameObject("GenericEventHandler");
      _use = go.AddComponent<GenericEventHandler>();
      UICamera.genericEventHandler = go;
    }
    
    void OnHover(bool isHover)
    {
      if (OnAnyHover != null)
        OnAnyHover(isHover);
    }

    void OnPress(bool isPress)
    {
      if (OnAnyPress != null)
        OnAnyPress(isPress);
    }
    
    void OnClick()
    {
      if (OnAnyClick != null)
        OnAnyClick();
    }
    
    void OnDoubleClick()
    {
      if (OnAnyDoubleClick != null)
        OnAnyDoubleClick();
    }
    
    void OnDrag(Vector2 delta)
    {
      if (OnAnyDrag != null)
        OnAnyDrag(delta);
    }
    
    void OnScroll(float delta)
    {
      if (OnAnyScroll != null)
        OnAnyScroll(delta);
    }
    
  }
}
