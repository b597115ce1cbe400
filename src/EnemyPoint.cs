/*
 * Turns its object into a trigger zone on the EnemyPoint layer and reports whether anything
 * overlaps it. Trigger callbacks set a private flag, and Update copies it into IsCollision.
 */
using UnityEngine;

public class EnemyPoint : MonoBehaviour {
    private Transform transform;
    private bool _isCollision;
    private float radius = 2;

    public bool IsCollision { get; private set; }

    private void Awake()
    {
        transform = this.GetComponent<Transform>();
        gameObject.layer = LayerMask.NameToLayer("EnemyPoint");
        SphereCollider collider = gameObject.AddComponent<SphereCollider>();
        collider.isTrigger = true;
        // Raising the center by the radius puts the sphere's bottom at the object's origin: with
        // radius 2 it spans y 0 to 4.
        collider.center = new Vector3(0, radius, 0);
        collider.radius = radius;
        // A kinematic Rigidbody without gravity lets the trigger callbacks fire while the object
        // stays where it is placed.
        Rigidbody rigidBody = gameObject.AddComponent<Rigidbody>();
        rigidBody.useGravity = false;
        rigidBody.isKinematic = true;
        IsCollision = _isCollision;
    }

    void OnTriggerEnter(Collider col)
    {
        _isCollision = true;
    }

    void OnTriggerStay(Collider col)
    {
        _isCollision = true;
    }

    void OnTriggerExit(Collider col)
    {
        // If other colliders still overlap, OnTriggerStay sets the flag back on the next physics
        // step.
        _isCollision = false;
    }

    void Update()
    {
        IsCollision = _isCollision;
    }
}
