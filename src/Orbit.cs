/*
 * Circles the object around the world origin about the vertical axis.
 */
using UnityEngine;

public class Orbit : MonoBehaviour
{
  public float degreesPerSecond = 10;
  public void Update()
  {
    transform.RotateAround(Vector3.zero, Vector3.up, degreesPerSecond * Time.deltaTime);
  }
}
