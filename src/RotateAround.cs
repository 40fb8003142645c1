using UnityEngine;

public class RotateAround : MonoBehaviour
{
  public float rotationSpeed;

  // Start is called before the first frame update
  void Start()
  {

  }

  // Update is called once per frame
  void Update()
  {
    // Orbits the vertical axis through (0, -4.5, 0) at rotationSpeed degrees per second.
    transform.RotateAround(new Vector3(0, -4.5f, 0), Vector3.up, rotationSpeed * Time.deltaTime);
  }
}
