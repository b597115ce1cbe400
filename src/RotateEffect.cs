/*
 * Spins the object about its local axes by rotationVector degrees per second.
 */
using UnityEngine;

public class RotateEffect : MonoBehaviour
{
    public Vector3 rotationVector = new Vector3(90, 0, 0);

    void Update()
    {
        transform.Rotate(rotationVector * Time.deltaTime);
    }
}
