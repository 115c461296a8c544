/*
 * Keeps this object at a side, corner or edge midpoint of a reference widget, plus an offset. It
 * moves the object when the reference's panel fires onClipMove and, if liveUpdate is on, every
 * frame, and it broadcasts each move that changes the position.
 */
using UnityEngine;
using System.Collections;

public class UI_AnchorTo : MonoBehaviour
{
  public UIWidget reference;
  public bool liveUpdate;
  public UIWidget.Pivot side = UIWidget.Pivot.Left;
  public Vector2 offset = Vector2.zero;

  public Vector3 GetAnchorWorldPosition (UIWidget.Pivot anchorSide)
  {
    // The case labels treat the corners as 0 bottom-left, 1 top-left, 2 top-right, 3 bottom-right.
    Vector3[] endPoints = reference.localCorners;
    
    Vector3 anchoredLocalPosition = Vector3.zero;
    
    // this is crappy in that it doesn't work with pivot offsets
    switch (anchorSide)
    {
    case UIWidget.Pivot.Left:
      anchoredLocalPosition = Vector3.Lerp(endPoints[0], endPoints[1], .5f);
      break;
      
    case UIWidget.Pivot.Right:
      anchoredLocalPosition = Vector3.Lerp(endPoints[2], endPoints[3], .5f);
      break;
      
    case UIWidget.Pivot.Bottom:
      anchoredLocalPosition = Vector3.Lerp(endPoints[0], endPoints[3], .5f);
      break;
      
    case UIWidget.Pivot.Top:
      anchoredLocalPosition = Vector3.Lerp(endPoints[1], endPoints[2], .5f);
      break;
      
    case UIWidget.Pivot.BottomLeft:
      anchoredLocalPosition = endPoints[0];
      break;
      
    case UIWidget.Pivot.TopLeft:
      anchoredLocalPosition = endPoints[1];
      break;

    case UIWidget.Pivot.TopRight:
      anchoredLocalPosition = endPoints[2];
      break;
      
    case UIWidget.Pivot.BottomRight:
      anchoredLocalPosition = endPoints[3];
      break;
    }
    
    // offset is added in the reference's local space before the conversion to world space; pivots
    // not listed, such as Center, use the local origin.
    var anchoredWorldPosition = reference.transform.TransformPoint(anchoredLocalPosition + (Vector3)offset);
    
    return anchoredWorldPosition;
  }
  
  private UIPanel subscribedPanel;

  IEnumerator Start ()
  {
    // Waits a frame at a time until the reference has a panel to subscribe to.
    while (reference.panel == null)
      yield return null;
    subscribedPanel = reference.panel;
    subscribedPanel.onClipMove += OnChange;
  }

  void OnDestroy ()
  {
    // Unsubscribes only if Start got as far as subscribing.
    if (subscribedPanel != null)
      subscribedPanel.onClipMove -= OnChange;
  }
  
  void OnChange (UIPanel panel)
  {
    var newPosition = GetAnchorWorldPosition(side);
    if (newPosition != transform.position)
    {
      transform.position = newPosition;
      // Reaches this object and all its children.
      BroadcastMessage("OnAnchorMove", SendMessageOptions.DontRequireReceiver);
    }
  }
  
  void Update ()
  {
    if (liveUpdate)
      OnChange(null);
  }
}
