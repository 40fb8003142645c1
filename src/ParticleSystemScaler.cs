/*
 * Runs in edit mode too. Start copies particlesScale into oldScale, and Update does nothing.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class ParticleSystemScaler : MonoBehaviour
{
    private float oldScale;
    public float particlesScale = 1;

    void Start()
    {
        oldScale = particlesScale;
    }

    void Update()
    {
    }
}
