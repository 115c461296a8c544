using UnityEngine;

// An NGUI event receiver that re-posts the input it gets as notifications named after the event plus
// appendMessageWith ("Press", "Click", "Drag", "Scroll", "Tooltip" + suffix), with itself as sender.
public class PostInputNotification : MonoBehaviour
{
  public string appendMessageWith = string.Empty;

  public virtual void OnPress (bool isPress)
  {
    NotificationCenter.DefaultCenter().PostNotification(this, "Press" + appendMessageWith, isPress);
  }

  public virtual void OnClick ()
  {
    NotificationCenter.DefaultCenter().PostNotification(this, "Click" + appendMessageWith);
  }

  public virtual void OnDrag (Vector2 delta)
  {
    NotificationCenter.DefaultCenter().PostNotification(this, "Drag" + appendMessageWith, delta);
  }

  public virtual void OnScroll (float delta)
  {
    NotificationCenter.DefaultCenter().PostNotification(this, "Scroll" + appendMessageWith, delta);
  }

  public virtual void OnTooltip (bool show)
  {
    NotificationCenter.DefaultCenter().PostNotification(this, "Tooltip" + appendMessageWith, show);
  }
}
