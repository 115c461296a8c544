/*
 * On click, briefly punches the object's scale by amount on all axes using iTween.
 */
using UnityEngine;

public class PunchOnClick : MonoBehaviour
{

  public float time = 0.75f;
  
  public float amount = -0.1f;
  
  void OnClick ()
  {
    iTween.PunchScale(gameObject, amount * Vector3.one, time);
  }
}
