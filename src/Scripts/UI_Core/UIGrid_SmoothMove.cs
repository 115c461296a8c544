/*
 * Lays out the transform's direct children on a grid of cellWidth by cellHeight cells, in
 * hierarchy order or sorted by name. Each child moves by iTween unless moveInstant is set.
 * Reposition calls made before Start only set repositionNow, and Update performs the deferred
 * layout on a later frame. Each child keeps its own z, so depth ordering is not disturbed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// This object will reposition its children on a grid, moving them smoothly unless moveInstant is set.
/// :Make sure all the children are the same size
/// </summary>
public class UIGrid_SmoothMove: MonoBehaviour
{
  public enum Arrangement
  {
    Horizontal,
    Vertical,
  }
  
  public bool hideInactive = true;
  
  public float cellWidth = 200f;
  
  public float cellHeight = 200f;
  
  public Arrangement arrangement;
  
  /// <summary>
  /// Zero or less keeps all children on one line; a positive value wraps the line after that many.
  /// </summary>
  public int maxPerLine = 0;
  
  public bool repositionNow = false;
  
  public bool sorted = false;
  
  public bool moveInstant;

  public float moveTime = 0.25f;
  
  public iTween.EaseType easyType = iTween.EaseType.easeInElastic;
  
  bool mStarted = false;
  
  void Start ()
  {
    mStarted = true;
    Reposition();
  }
  
  void Update ()
  {
    if (repositionNow)
    {
      repositionNow = false;
      Reposition();
    }
  }
  
  /// <summary>
  /// Orders children by name using String.Compare's culture-aware comparison. It is used only when
  /// sorted is set.
  /// </summary>
  static public int SortByName (Transform a, Transform b)
  {
    return String.Compare(a.name, b.name);
  }
  
  public void Reposition ()
  {
    if (!mStarted)
    {
      repositionNow = true;
      return;
    }

    Transform t = transform;
    int x = 0;
    int y = 0;
    
    // The sorted branch first collects the non-null children that pass the hideInactive filter, so
    // the same check inside its layout loop skips nothing.
    if (sorted)
    {
      List<Transform> children = new List<Transform>();
      
      for (int i = 0; i < t.childCount; ++i)
      {
        Transform child = t.GetChild(i);
        
        if (child)
        {
          if (!hideInactive || NGUITools.GetActive(child.gameObject))
          {
            children.Add(child);
          }
        }
      }
      
      children.Sort(SortByName);
      
      for (int i = 0, imax = children.Count; i < imax; ++i)
      {
        Transform child = children[i];
        
        if (!NGUITools.GetActive(child.gameObject) && hideInactive)
          continue;
        
        float depth = child.localPosition.z;
        
        // Horizontal advances x along a row and moves down one row per wrap; Vertical swaps the
        // axes.
        Vector3 pos = (arrangement == Arrangement.Horizontal) ? 
                                          new Vector3(cellWidth * x, -cellHeight * y, depth): 
                                          new Vector3(cellWidth * y, -cellHeight * x, depth);
        
        if (moveInstant)
        {
          child.localPosition = pos;
        }
        else
        {
          iTween.MoveTo(child.gameObject, iTween.Hash("position", pos,
                                                      "islocal", true, 
                                                      "time",moveTime, 
                                                      "easetype", easyType));
        }
        
        // Example: with maxPerLine 2, the third placed child gets x 0, y 1, which is (0,
        // -cellHeight) when Horizontal.
        if (++x >= maxPerLine && maxPerLine > 0)
        {
          x = 0;
          ++y;
        }
      }
    }
    else
    {
      // The unsorted layout follows hierarchy order and skips inactive children without reserving
      // a cell for them.
      for (int i = 0; i < t.childCount; ++i)
      {
        Transform child = t.GetChild(i);
        
        if (!NGUITools.GetActive(child.gameObject) && hideInactive)
          continue;
        
        float depth = child.localPosition.z;

        Vector3 pos = (arrangement == Arrangement.Horizontal) ? 
                                          new Vector3(cellWidth * x, -cellHeight * y, depth): 
                                          new Vector3(cellWidth * y, -cellHeight * x, depth);
                
        if (moveInstant)
        {
          child.localPosition = pos;
        }
        else
        {
          iTween.MoveTo(child.gameObject, iTween.Hash("position", pos,
                                                      "islocal", true, 
                                                      "time",moveTime, 
                                                      "easetype", easyType));
        }
        
        if (++x >= maxPerLine && maxPerLine > 0)
        {
          x = 0;
          ++y;
        }
      }
    }
  }
}
