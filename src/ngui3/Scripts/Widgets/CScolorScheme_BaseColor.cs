/*
 * Each frame, in the editor as well, copies the active color scheme's normalColor onto this
 * object's widget when the two differ.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CScolorScheme_BaseColor : MonoBehaviour
{
  void Start()
  {
    myWidget = GetComponent<UIWidget>();
  }
  
  void Update()
  {
    if (myWidget == null || CSColorScheme.use == null)
      return;
    
    if (CSColorScheme.use.normalColor != myWidget.color) 
    {
      myWidget.color = CSColorScheme.use.normalColor;
    }
  }
  
  UIWidget myWidget;
}
