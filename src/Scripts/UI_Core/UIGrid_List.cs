/*
 * Lays out the GameObjects in objectList on a grid of cellWidth by cellHeight cells, in list
 * order, either placing them at once or tweening them with iTween. Each list-editing method ends
 * in Reposition, which walks the list, places each shown object and tells the nearest CAScrollView
 * parent to refresh its scrollbars. A Reposition call made before Start only raises repositionNow,
 * and Update acts on it once mStarted is set. When center is on, CalculateOffsetForCentering
 * shifts the layout, and CalculateListSize reports the grid's extent from the same line counts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// This object positions the objects in its list on a grid, in list order.
/// :Make sure all the objects in the list are the same size
/// </summary>
public class UIGrid_List: MonoBehaviour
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
  
  public bool center = false;
  
  public List<GameObject> objectList = new List<GameObject>();
  
  /// <summary>
  /// Zero or less keeps every object on one line; a positive value wraps after that many objects.
  /// </summary>
  public int maxPerLine = 0;
  
  /// <summary>
  /// Setting this from anywhere makes the next Update run Reposition once.
  /// </summary>
  public bool repositionNow = false;
  
  public bool baseOnWidgetSize = false;
  
  public bool moveInstant;

  public float moveTime = 1.0f;
  
  public iTween.EaseType easyType = iTween.EaseType.easeOutBounce;
  
  /// <summary>
  /// Set by Start; until then Reposition only raises repositionNow.
  /// </summary>
  bool mStarted = false;

  public int GetIndex (GameObject go)
  {
    return objectList.IndexOf(go);
  }

  /// <summary>
  /// Compares pos with each object's localPosition, so pos must be in the objects' parent space;
  /// ties keep the earlier object and an empty list yields 0.
  /// </summary>
  public int GetClosestIndex (Vector3 pos)
  {
    int index = 0;
    float closestDist = Mathf.Infinity;
    
    foreach (GameObject testGO in objectList)
    {
      Vector3 currPos = testGO.transform.localPosition;
      
      float dist = Vector3.Distance(currPos, pos);
      
      if (dist < closestDist)
      {
        closestDist = dist;
        index = objectList.IndexOf(testGO);
      }
    }
    
    return index;
  }
  
  /// <summary>
  /// Objects already in the list are ignored; index must lie in 0..Count or Insert throws.
  /// </summary>
  public void AddGOToList (GameObject go, int index)
  {
    if (objectList.Contains(go))
      return;

    objectList.Insert(index, go);
    
    Reposition();
  }
  
  public void RemoveGOFromList (GameObject go)
  {
    if (objectList.Contains(go))
      objectList.Remove(go);
    
    // Runs even when go was not in the list.
    Reposition();
  }
  
  public void SetGOIndex (GameObject go, int index)
  {
    if (!objectList.Contains(go))
      return;
    
    // index counts positions after go has been taken out, so moving an item from slot 0 to index 2
    // in a five-item list leaves it third.
    objectList.Remove(go);
    objectList.Insert(index, go);
    
    Reposition();
  }

  public void Swap (GameObject currObject, GameObject newObject)
  {
    if (!objectList.Contains(currObject))
      return;
    
    // newObject takes currObject's slot.
    var index = objectList.IndexOf(currObject);
    objectList.Remove(currObject);
    objectList.Insert(index, newObject);
    
    Reposition();
  }
  
  public void Reposition ()
  {
    if (!mStarted)
    {
      repositionNow = true;
      return;
    }

    int x = 0;
    int y = 0;

    Vector3 offset = CalculateOffsetForCentering();
    
    foreach (GameObject go in objectList)
    {
      Transform t = go.transform;
      
      // Skipped objects use no cell, so later objects close the gap.
      if (!NGUITools.GetActive(t.gameObject) && hideInactive)
        continue;
      
      // Keeps the object's own z so only x and y change.
      float depth = t.localPosition.z;

      // x steps along a line and y counts lines; Vertical swaps them, so lines become columns.
      Vector3 pos = (arrangement == Arrangement.Horizontal) ? 
                                        new Vector3(cellWidth * x, -cellHeight * y, depth): 
                                        new Vector3(cellWidth * y, -cellHeight * x, depth);

      pos += offset;
      
      if (moveInstant)
      {
        t.localPosition = pos;
      }
      else
      {
        iTween.MoveTo(t.gameObject, iTween.Hash("position", pos,
                                                "islocal", true, 
                                                "time", moveTime, 
                                                "easetype",easyType));
      }
      
      go.SendMessage("ListRepositioned", SendMessageOptions.DontRequireReceiver);
      
      // With maxPerLine 3 and 200 cells, the fourth object gets x 0, y 1 and lands at (0, -200) in
      // Horizontal mode.
      if (++x >= maxPerLine && maxPerLine > 0)
      {
        x = 0;
        ++y;
      }
    }
    
    var scrollView = NGUITools.FindInParents<CAScrollView>(gameObject);
          
    if (scrollView != null)
      scrollView.UpdateScrollbars(true);
  }
  
  /// <summary>
  /// Here y counts cells across and x counts cells down, and the result moves the grid left and up
  /// by half its spread. For four Horizontal objects with maxPerLine 0 and 200 cells, y is 4 and x
  /// is 1, giving (-300, 0, 0), so positions 0 to 600 become -300 to 300.
  /// </summary>
  public Vector3 CalculateOffsetForCentering ()
  {
    if (!center)
      return Vector3.zero;
    
    int x = 0;
    int y = 0;
    
    if (arrangement == Arrangement.Horizontal)
    {
      if (maxPerLine <= 0)
      {
        y = objectList.Count;
        x = 1;
      }
      else
      {
        y = 1 + Mathf.FloorToInt((objectList.Count) / (int)maxPerLine);

        if (y > 1)
          x = (int)maxPerLine;
        else
          x = (int)objectList.Count % maxPerLine;
      }
    }
    else
    {
      if (maxPerLine <= 0)
      {
        y = 1;
        x = objectList.Count;
      }
      else
      {
        x = 1 + Mathf.FloorToInt((objectList.Count) / (int)maxPerLine);
        
        if (x > 1)
          y = (int)maxPerLine;
        else
          y = (int)objectList.Count % maxPerLine;
      }
    }

    return new Vector3(-0.5f * (y - 1) * cellWidth,
                       0.5f * (x - 1) * cellHeight,
                       0f);
  }
  
  /// <summary>
  /// Uses the same line counts as CalculateOffsetForCentering and returns width then height; it
  /// counts every listed object, inactive ones included.
  /// </summary>
  public Vector2 CalculateListSize ()
  {
    int x = 0;
    int y = 0;
    
    if (arrangement == Arrangement.Horizontal)
    {
      if (maxPerLine <= 0)
      {
        y = objectList.Count;
        x = 1;
      }
      else
      {
        y = 1 + Mathf.FloorToInt((objectList.Count) / (int)maxPerLine);
        
        if (y > 1)
          x = (int)maxPerLine;
        else
          x = (int)objectList.Count % maxPerLine;
      }
    }
    else
    {
      if (maxPerLine <= 0)
      {
        y = 1;
        x = objectList.Count;
      }
      else
      {
        x = 1 + Mathf.FloorToInt((objectList.Count) / (int)maxPerLine);
        
        if (x > 1)
          y = (int)maxPerLine;
        else
          y = (int)objectList.Count % maxPerLine;
      }
    }

    return new Vector2(y * cellWidth,
                       x * cellHeight);
  }

  void Start ()
  {
    mStarted = true;
    // Runs the first real layout; a request deferred before this still triggers another pass in
    // Update.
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
}
