/*
 * Drives foot inverse kinematics. During Unity's IK pass it points both feet's IK goals at the
 * position and rotation of two scene transforms.
 */
using UnityEngine;

public class TestAnimator : MonoBehaviour {

    public float leftFootPositionWeight = 0;
    public float leftFootRotationWeight = 0;
    public Transform leftFootObj;
    public Transform rightFootObj;
    private Animator animator;

	// Use this for initialization
	void Start () {
        animator = GetComponent<Animator>();
	}

    private void OnAnimatorIK()
    {
        animator.SetIKPositionWeight(AvatarIKGoal.LeftFoot, leftFootPositionWeight);
        animator.SetIKRotationWeight(AvatarIKGoal.LeftFoot, leftFootRotationWeight);
        animator.SetIKPosition(AvatarIKGoal.LeftFoot, leftFootObj.position);
        animator.SetIKRotation(AvatarIKGoal.LeftFoot, leftFootObj.rotation);
        // The right foot reuses the left-foot weight fields, so one pair of values blends both
        // feet, and a weight of 0 leaves the animated pose unchanged.
        animator.SetIKPositionWeight(AvatarIKGoal.RightFoot, leftFootPositionWeight);
        animator.SetIKRotationWeight(AvatarIKGoal.RightFoot, leftFootRotationWeight);
        animator.SetIKPosition(AvatarIKGoal.RightFoot, rightFootObj.position);
        animator.SetIKRotation(AvatarIKGoal.RightFoot, rightFootObj.rotation);
    }
}
