/*
 * Holds a unit's circle collider and rigidbody so callers can turn its 2D physics on or off
 * together.
 */
using UnityEngine;

public class Perception : MonoBehaviour
{
    public CircleCollider2D Collider;
    public Rigidbody2D Rigidbody;
    public Unit Unit;

    public void EnablePhysics()
    {
        Rigidbody.simulated = true;
        Collider.enabled = true;
    }

    public void DisablePhysics()
    {
        Rigidbody.simulated = false;
        Collider.enabled = false;
    }
}
