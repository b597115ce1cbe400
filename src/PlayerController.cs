using UnityEngine;

// Input side of the player: JoystickController calls Move, Direction and Attack every frame, in that order.
public class PlayerController : CharacterController
{
    private PlayerCharacter playerCharacter;
    private Vector3 movement;
    private float moveAmount;

    protected override void Awake()
    {
        base.Awake();
        playerCharacter = GetComponent<PlayerCharacter>();
    }

    public void Move(Vector3 movement, float speed)
    {
        if (playerCharacter.isDead || playerCharacter.isUncontroll)
            speed = 0;

        this.movement = movement;
        moveAmount = speed;
        transform.position += movement * (playerCharacter.moveSpeed * playerCharacter.moveSlow * speed * Time.deltaTime);
    }

    // Faces the aim, or the way it walks when not aiming; walking against the facing plays backwards.
    public void Direction(Vector3 direction)
    {
        if (!playerCharacter.isDead && !playerCharacter.isUncontroll)
        {
            if (direction != Vector3.zero)
                transform.rotation = Quaternion.LookRotation(direction);
            else if (moveAmount > 0 && movement != Vector3.zero)
                transform.rotation = Quaternion.LookRotation(movement);
        }

        Vector3 forward = transform.forward;
        float facing = movement.x * forward.x + movement.z * forward.z;
        playerCharacter.playerAnimator.Move(facing < 0 ? -moveAmount : moveAmount);
    }

    // Refused while dead, overheated or reloading; the answer is whether the character attacks.
    public bool Attack(bool isAttack)
    {
        if (playerCharacter.isDead || !playerCharacter.isAttackPossibility || playerCharacter.isReload)
            isAttack = false;

        playerCharacter.playerAnimator.Attack(isAttack);
        return isAttack;
    }
}
