/*
 * Spins the object about its z axis at rotationSpeed degrees per second; 10 turns it once every 36
 * seconds, and a negative speed turns it the other way.
 */
using UnityEngine;

public class InfiniteRotation : MonoBehaviour
{
    public float rotationSpeed = 10.0f;
    void Start()
    {

    }

    void Update()
    {
        Vector3 currentEuler = transform.eulerAngles;
        currentEuler.z += rotationSpeed * Time.deltaTime;
        transform.eulerAngles = currentEuler;
    }
}
