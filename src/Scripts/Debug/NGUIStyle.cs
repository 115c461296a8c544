/*
 * Inspector-set button colors for the normal, hover, pressed and disabled states.
 */
using UnityEngine;

public class  NGUIStyle : MonoBehaviour
{
  public Color buttonColor;
  public Color buttonColor_Hover;
  public Color buttonColor_Press;
  public Color buttonColor_Disabled;
}
