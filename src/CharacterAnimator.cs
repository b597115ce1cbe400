/*
 * Drives a character's Unity Animator from two directions. Animation events call the Attack,
 * Reload and Dead methods, which forward to the parent Character or a child RPG, while gameplay
 * code calls Knockback, Dead, Hit, AnimType and AnimSpeed to set Animator parameters. Parameter
 * hashes live in one static HashIds built by the first Awake, and Start finds the Character, so
 * the event methods assume Start has run.
 */
using UnityEngine;

public abstract class CharacterAnimator : MonoBehaviour {
    protected Character character;
    protected Animator animator;
    private RPG rpg;

    protected float moveSpeed = 1;

    /// <summary>
    /// Gates Hit so that a new Hit trigger fires at most once per 0.5 timer window.
    /// </summary>
    private Timer hitTime = new Timer(0.5f);

    /// <summary>
    /// Static, so every animator instance shares the one set of hashes.
    /// </summary>
    public static HashIds hashIds { get; protected set; }

    protected virtual void Awake() {
        if (hashIds == null) hashIds = new HashIds();
        animator = GetComponent<Animator>();
    }

    protected virtual void Start() {
        character = GetComponentInParent<Character>();
    }

    protected virtual void Update() {
    }

    public enum AttackEvent {
        AttackRight,
        AttackLeft,
    }

    /// <summary>
    /// Maps an event int to an attack index. AttackLeft (1) gives 1, and any other value, such as
    /// AttackRight (0) or 5, gives 0.
    /// </summary>
    private int GetAttackEvent(int type) {
        int attack = 0;
        if (type == (int)AttackEvent.AttackLeft) attack = 1;
        return attack;
    }

    /// <summary>
    /// 공격 활성화 체크
    /// </summary>
    /// <param name="type"></param>
    public void AttackEventEnter(int type) {
        // Checks the last layer and skips enabling the attack while it is transitioning into a
        // state tagged AttackExit, so an event at the end of a clip does not reopen the attack.
        if (animator.GetNextAnimatorStateInfo(animator.layerCount - 1).IsTag("AttackExit") == true)
            return;

        character.AttackEvent(true, GetAttackEvent(type));
    }

    /// <summary>
    /// 공격 비활성화 체크
    /// </summary>
    /// <param name="type"></param>
    public void AttackEventExit(int type) {
        character.AttackEvent(false, GetAttackEvent(type));
    }

    /// <summary>
    /// 지속해서 공격이 지속됨 체크
    /// </summary>
    /// <param name="type"></param>
    public void AttackEventStay(int type) {
        if (animator.GetCurrentAnimatorStateInfo(animator.layerCount - 1).IsTag("AttackStay") == true) {
            // Re-enables the attack only inside an AttackStay state when the next-state info has
            // normalizedTime 0, as it does while no transition has started.
            if (animator.GetNextAnimatorStateInfo(animator.layerCount - 1).normalizedTime == 0) {
                character.AttackEvent(true, GetAttackEvent(type));
            }
        }
    }

    /// <summary>
    /// 재로딩 종료
    /// </summary>
    public void ReloadEnd() {
        // The RPG is found on the first ReloadEnd and cached for later calls.
        if (rpg == null) rpg = transform.GetComponentInChildren<RPG>();
        rpg.ReloadEnd();
    }

    /// <summary>
    /// 어택 턴 끝 체크
    /// </summary>
    /// <param name="tyep"></param>
    public void AttackEventWait(int tyep) {
        character.AttackWait();
    }

    /// <summary>
    /// 죽엇다 판정
    /// </summary>
    /// <param name="type"></param>
    public void DeadEvent(int type) {
        character.DeadEvent(type);
    }

    public void Knockback() {
        // Rebind resets the Animator's state and parameters, so the knockback starts clean
        // whatever clip was playing.
        animator.Rebind();
        animator.SetTrigger(hashIds.Knockback);
    }

    public void SetMoveSpeed(float speed) {
        moveSpeed = speed;
    }

    public virtual void Dead() {
        animator.Rebind();
        // Restores normal playback speed, undoing any earlier AnimSpeed change so the death plays
        // at speed 1.
        animator.speed = 1;

        animator.SetFloat(hashIds.MoveSpeed, 1);    // DeadBlendTree를 스틸을 1로 고정하고 속도만 조작한다.
        animator.SetTrigger(hashIds.Dead);
    }

    public virtual void Hit() {
        // Hits that arrive before the timer is up are dropped. Start then reopens the window.
        if (hitTime.timeup == false) return;

        animator.SetTrigger(hashIds.Hit);
        hitTime.Start();
    }

    public void AnimType(int id, int type) {
        // The id is expected to be a hash from hashIds, such as hashIds.AttackType.
        animator.SetInteger(id, type);
    }

    public void AnimSpeed(float f) {
        if (character != null) {
            // A dead character always plays at speed 1. Calls made before Start has found the
            // character are ignored.
            if (character.isDead == true) f = 1;
            animator.speed = f;
        }
    }

    /// <summary>
    /// Animator 파라메터 캐쉬 클래스
    /// </summary>
    public class HashIds {
        /// <summary>
        /// Each hash is computed once here. The strings must match the parameter names in the
        /// Animator controller.
        /// </summary>
        public HashIds() {
            Attack = Animator.StringToHash("Attack");
            Hit = Animator.StringToHash("Hit");
            Dead = Animator.StringToHash("Dead");
            Move = Animator.StringToHash("Move");
            Reload = Animator.StringToHash("Reload");

            AttackSpeed = Animator.StringToHash("AttackSpeed");
            MoveSpeed = Animator.StringToHash("MoveSpeed");

            AttackType = Animator.StringToHash("AttackType");
            MoveType = Animator.StringToHash("MoveType");
            HitType = Animator.StringToHash("HitType");
            DeadType = Animator.StringToHash("DeadType");

            Knockback = Animator.StringToHash("Knockback");
            KnockbackState = Animator.StringToHash("KnockbackState");
            Revival = Animator.StringToHash("Revival");
        }

        public int Attack { get; private set; }
        public int Hit { get; private set; }
        public int Dead { get; private set; }
        public int Move { get; private set; }
        public int AttackSpeed { get; private set; }
        public int MoveSpeed { get; private set; }
        public int AttackType { get; private set; }
        public int MoveType { get; private set; }
        public int HitType { get; private set; }
        public int DeadType { get; private set; }
        public int Reload { get; private set; }
        public int Knockback { get; private set; }
        public int KnockbackState { get; private set; }
        public int Revival { get; private set; }
    }
}
