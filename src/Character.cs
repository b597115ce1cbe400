/*
 * Keeps each character's health, death, debuffs and pushes, and moves it by transform every frame.
 * Update ticks debuffs first, then spends the remaining knockback time, then decays the free
 * force. Debuffs are bit flags in currentDebuffs, with one DebuffState per flag in debuffStates.
 * SetDebuff and the zone counters write them, UpdateDebuff deals tick damage and expires them, and
 * every change passes through DebuffChanged, which recomputes moveSlow, the animation speed and
 * the tint. Dead stops all of this at once.
 */
using UnityEngine;
using System.Collections.Generic;

// Base of the player and the NPCs: health, death, debuffs, knock-back, and the animation events that
// CharacterAnimator forwards from the skin.
public abstract class Character : MonoBehaviour
{
    public delegate void deadCallback(Character character);

    public deadCallback DeadCallback;

    public float moveSpeedOffset = 1;

    public int Health { get; set; }
    public int MaxHealth { get; protected set; }
    public bool isDead { get; protected set; }
    /// <summary>
    /// A movement multiplier from 0 to 1, written only by DebuffChanged and the Awake default.
    /// NpcAI multiplies its step by it.
    /// </summary>
    public float moveSlow { get; private set; }
    public bool isUncontroll { get; protected set; }
    public AudioSource audioSource { get; private set; }

    public Debuff currentDebuffs { get; private set; }
    protected CharacterParts characterParts { get; private set; }
    protected CapsuleCollider characterCollider { get; private set; }
    protected CharacterAnimator characterAnimator;

    // Callers pass time 0: a debuff then lasts 3 s from its latest hit; damage debuffs tick every 0.5 s.
    const float debuffTime = 3f;
    const float debuffTickTime = 0.5f;
    /// <summary>
    /// Used both as Freezing's movement cap and as the animation speed while frozen.
    /// </summary>
    const float freezingSlow = 0.5f;
    /// <summary>
    /// Force is scaled by 1 - deltaTime * 20 each frame. At 60 frames a second about a third is
    /// lost per frame, and any frame of 0.05 s or longer stops it at once.
    /// </summary>
    const float forceDrag = 20f;

    /// <summary>
    /// value is damage per tick for Blaze, Freezing and Poison, and the speed multiplier for Slow.
    /// colliderCount is how many debuff zones currently hold the character.
    /// </summary>
    class DebuffState
    {
        public float value;
        public float time;
        public float tick;
        public float criProbability;
        public float criDamage;
        public float accuracy;
        public int colliderCount;
    }

    private Dictionary<Debuff, DebuffState> debuffStates = new Dictionary<Debuff, DebuffState>();

    private Vector3 knockbackVelocity;
    private float knockbackTime;
    private Vector3 forceVelocity;

    protected virtual void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        if (audioSource != null)
            audioSource.volume = NGUITools.soundVolume;
        characterParts = GetComponentInChildren<CharacterParts>();
        characterCollider = GetComponent<CapsuleCollider>();
        // Without this the auto-property would start at 0, leaving the character unable to move
        // until the first debuff change.
        moveSlow = 1;
    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
        if (currentDebuffs != Debuff.None)
            UpdateDebuff();

        if (knockbackTime > 0)
        {
            // Clamping to the remaining time makes the total push exactly power. Power 3 over 0.3
            // s gives 10 per second: three 0.1 s frames move 1 each, and a longer last frame still
            // stops at 3.
            float time = Mathf.Clamp(Time.deltaTime, 0, knockbackTime);
            transform.position += knockbackVelocity * time;
            knockbackTime -= time;
            isUncontroll = knockbackTime > 0;
        }

        if (forceVelocity != Vector3.zero)
        {
            transform.position += forceVelocity * Time.deltaTime;
            forceVelocity = forceVelocity * Mathf.Clamp01(1 - Time.deltaTime * forceDrag);
            // Below a speed of 0.1 the force snaps to zero, so this branch stops running.
            if (forceVelocity.sqrMagnitude < 0.01f)
                forceVelocity = Vector3.zero;
        }
    }

    /// <summary>
    /// This overload ignores dead characters and never reads hitType.
    /// </summary>
    public void Hit(int damage, HitType hitType, bool isCritical, bool isAnim)
    {
        if (isDead)
            return;

        Hit(damage, isCritical, isAnim);
    }

    public virtual void Hit(int damage, bool isCritical, bool isAnim)
    {
        // No floor is applied, so Health can go below zero.
        Health -= damage;
        if (Health <= 0)
            Dead();
    }

    public virtual void Dead()
    {
        // The body is not removed here; DeadEvent does that later.
        isDead = true;
        knockbackTime = 0;
        isUncontroll = false;
        forceVelocity = Vector3.zero;
        DebuffClear();
    }

    // End of the death animation: the body is removed.
    public virtual void DeadEvent(int type)
    {
        Destroy(gameObject);
    }

    public virtual void AttackEvent(bool isAttack, int attackEvent)
    {
    }

    public virtual void AttackWait()
    {
    }

    protected virtual void RestMoveSpeed(float speed)
    {
    }

    protected T GetComponentAnimator<T>() where T : CharacterAnimator
    {
        return GetComponentInChildren<T>();
    }

    public void Knockback(Vector3 direction, float time, float power)
    {
        if (isDead)
            return;

        // Pushed power units along direction over time seconds, without control meanwhile.
        knockbackVelocity = direction * (power / time);
        // A new knockback replaces the running one, whereas Force adds to the current force.
        knockbackTime = time;
        isUncontroll = true;

        if (characterAnimator != null)
            characterAnimator.Knockback();
    }

    public void Force(Vector3 force)
    {
        if (isDead)
            return;

        forceVelocity += force;
    }

    public void SetDebuff(Debuff debuff, float value, float time, float criProbability = 0, float criDamage = 0, float accuracy = 1)
    {
        if (isDead)
            return;

        DebuffState state = GetDebuffState(debuff);
        // A new debuff ticks at once; a refresh keeps the running tick.
        if ((currentDebuffs & debuff) == 0)
            state.tick = 0;

        state.value = value;
        // An explicit time overrides the 3 s default. The state object survives expiry, so its
        // fields persist until DebuffClear.
        state.time = time > 0 ? time : debuffTime;
        state.criProbability = criProbability;
        state.criDamage = criDamage;
        state.accuracy = accuracy;

        currentDebuffs |= debuff;
        DebuffChanged();
    }

    public void DebuffColliderEnter(Debuff debuff)
    {
        // Only counts zones; the flag still comes from SetDebuff. While the count is above zero,
        // UpdateDebuff never expires the debuff.
        GetDebuffState(debuff).colliderCount++;
    }

    // Leaving the last zone ends the debuff that the zones held.
    public void DebuffColliderExit(Debuff debuff)
    {
        DebuffState state = GetDebuffState(debuff);
        if (state.colliderCount > 0)
            state.colliderCount--;
        if (state.colliderCount == 0)
            state.time = 0;
    }

    public void DebuffClear()
    {
        // Dropping the states also zeroes every zone count, so a character still inside a zone is
        // no longer held by it.
        debuffStates.Clear();
        currentDebuffs = Debuff.None;
        DebuffChanged();
    }

    public virtual void StateColorCheck()
    {
        Color color = Color.white;
        // Poison wins over Blaze, and Blaze over the cold tint. Stun and Fetters leave the colour
        // white.
        if ((currentDebuffs & Debuff.Poison) != 0)
            color = new Color(0.6f, 1f, 0.5f, 1f);
        else if ((currentDebuffs & Debuff.Blaze) != 0)
            color = new Color(1f, 0.55f, 0.4f, 1f);
        else if ((currentDebuffs & (Debuff.Freezing | Debuff.Slow)) != 0)
            color = new Color(0.55f, 0.8f, 1f, 1f);

        characterParts.StateColor(color);
    }

    DebuffState GetDebuffState(Debuff debuff)
    {
        DebuffState state;
        if (!debuffStates.TryGetValue(debuff, out state))
        {
            state = new DebuffState();
            debuffStates.Add(debuff, state);
        }
        return state;
    }

    void UpdateDebuff()
    {
        bool isChanged = false;
        // Walks only the first six bits, so every Debuff flag handled here must be one of bits 0
        // to 5.
        for (int i = 0; i < 6; i++)
        {
            Debuff debuff = (Debuff)(1 << i);
            if ((currentDebuffs & debuff) == 0)
                continue;

            DebuffState state = debuffStates[debuff];
            if ((debuff & (Debuff.Blaze | Debuff.Freezing | Debuff.Poison)) != 0)
            {
                state.tick -= Time.deltaTime;
                if (state.tick <= 0)
                {
                    // Adding rather than resetting keeps a 0.5 s rhythm across uneven frames. A
                    // new debuff starts at tick 0, so it hits on its first frame.
                    state.tick += debuffTickTime;

                    // Rolled like Weapon.GetDamage: accuracy% to 100% of the value, then a crit.
                    int damage = (int)state.value;
                    // Example: value 10 with accuracy 0.8 gives Random.Range(8, 11), an int from 8
                    // to 10, before the critical roll.
                    damage = Random.Range(Mathf.RoundToInt(damage * state.accuracy), damage + 1);
                    bool isCritical = CustomMathf.CriticalDamage(ref damage, state.criProbability, state.criDamage);
                    Hit(damage, HitType.Normal, isCritical, false);

                    // Death cleared every debuff.
                    if (isDead)
                        return;
                }
            }

            state.time -= Time.deltaTime;
            // Expiry needs both the timer run out and no zone holding the debuff.
            if (state.time <= 0 && state.colliderCount == 0)
            {
                currentDebuffs &= ~debuff;
                isChanged = true;
            }
        }

        if (isChanged)
            DebuffChanged();
    }

    void DebuffChanged()
    {
        float slow = 1;
        // The strongest slow wins: Slow 0.7 together with Freezing gives 0.5, and Stun or Fetters
        // give 0. A Slow value above 1 has no effect, since the minimum starts at 1.
        if ((currentDebuffs & Debuff.Slow) != 0 && debuffStates[Debuff.Slow].value < slow)
            slow = debuffStates[Debuff.Slow].value;
        if ((currentDebuffs & Debuff.Freezing) != 0 && freezingSlow < slow)
            slow = freezingSlow;
        if ((currentDebuffs & (Debuff.Stun | Debuff.Fetters)) != 0)
            slow = 0;
        moveSlow = slow;

        // Freezing also slows every animation, attacks included.
        if (characterAnimator != null)
            characterAnimator.AnimSpeed((currentDebuffs & Debuff.Freezing) != 0 ? freezingSlow : 1);

        StateColorCheck();
    }
}
