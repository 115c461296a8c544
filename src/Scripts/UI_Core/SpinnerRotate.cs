/*
 * Spins the object about its local Z axis at 400 degrees per second of RealTime.deltaTime.
 */
using UnityEngine;

public class SpinnerRotate : MonoBehaviour 
{
  private float speed = 400;
  
  void Update ()
  {
    var angle = RealTime.deltaTime * speed;
    this.transform.Rotate(Vector3.forward, angle, Space.Self);
  }
}
