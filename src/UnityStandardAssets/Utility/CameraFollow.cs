using UnityEngine;

namespace UnityStandardAssets.Utility
{
	public class CameraFollow : MonoBehaviour
	{
        [HideInInspector] public bool heightLock;

        /// <summary>
        /// This stays public so other code can retarget the camera.
        /// </summary>
        [SerializeField] public Transform target;            // The position that that camera will be following.
        [SerializeField] float distance = 10.0f;              // The distance in the x-z plane to the target.
        [SerializeField] float height = 5.0f;                 // The height we want the camera to be above the target.
        [SerializeField] float rotationDamping;             // How much we 
        [SerializeField] float heightDamping;               // Change over time when following.

        /// <summary>
        /// This value is never read here.
        /// </summary>
        [HideInInspector] public float zOffset;

        void LateUpdate()
        {
            // Early out if we don't have a target
            if (!target)
                return;

            float wantedRotationAngle = target.eulerAngles.y;
            float wantedHeight = target.position.y + height;
            float currentRotationAngle = transform.eulerAngles.y;
            float currentHeight = transform.position.y;

            // Damp the rotation around the y-axis
            currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);

            // Damp the height
            if (GameManager.Instance.pc != null && !heightLock)
                currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

            // Convert the angle into a rotation
            var currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

            // Set the position of the camera on the x-z plane to:
            // distance meters behind the target
            transform.position = target.position;
            transform.position -= currentRotation * Vector3.forward * distance;

            // Set the height of the camera
            transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);

            // Always look at the target
            transform.LookAt(target);
        }
	}
}
