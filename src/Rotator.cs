/*
 * Spins its transform about the axis at speed degrees per second, every frame.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
    public Vector3 axis = Vector3.up;
    public float speed = 1;

    void Update()
    {
        transform.Rotate(axis * speed * Time.deltaTime);
    }
}
