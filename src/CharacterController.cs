/*
 * Serves as the base for character input components. It requires a Rigidbody and a
 * CapsuleCollider, and in Awake it caches the Transform and Rigidbody in members that hide the
 * inherited ones.
 */
using UnityEngine;

/// <summary>
/// 캐릭터(플레이어 및 NPC 등)의 입출력 클래스
/// </summary>
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(CapsuleCollider))]
public abstract class CharacterController : MonoBehaviour {
    public new Transform transform { get; private set; }
    protected new Rigidbody rigidbody;

    protected virtual void Awake() {
        transform = GetComponent<Transform>();
        rigidbody = GetComponent<Rigidbody>();
    }

    protected virtual void Start() {

    }
}
