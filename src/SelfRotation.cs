/*
 * Spins the object around the rotate axis by speed degrees per second, advanced each physics step.
 */
using UnityEngine;

public class SelfRotation : MonoBehaviour
{
    public Vector3 rotate;
    public int speed;

    private void FixedUpdate()
    {
        transform.Rotate(rotate, speed * Time.deltaTime);
    }

}
