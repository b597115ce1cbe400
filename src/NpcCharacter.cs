/*
 * Common base for enemies. SetAbility reads damage, health, speed, rewards and drop weights from
 * an NpcAbility, and it must run before Hit, Dead or speed changes because it assigns npcAnimator.
 * Animation events pass through AttackEvent into the AttackStart and AttackStop hooks, which
 * subclasses extend to open and close their hitboxes. Hit applies damage with floating text and a
 * sound, then either calls Dead or plays a hit reaction. Dead plays its effects, notifies
 * DeadCallback and EnemyMgr, and then picks a weighted random item drop from dropList.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class NpcCharacter : Character
{
    public GameObject deadEffect;
    public string[] attackSound;
    protected int damage;
    public bool isHitType = false;

    /// <summary>
    /// Maps drop item keys to weights, with "null" meaning no drop. It is rebuilt on each
    /// SetAbility.
    /// </summary>
    private Dictionary<string, int> dropList = new Dictionary<string, int>();

    public UIEnemyPositionIcon positionIcon {get; set;}
    public NpcAI npcAI { get; protected set; }
    public NpcAnimator npcAnimator { get; protected set; }
    public NpcAbility ability { get; private set; }

    public bool isOperation { get; private set; }
    public string id { get; private set; }
    public int level { get; private set; }
    public int experience { get; private set; }
    public int score { get; private set; }
    public string NpcTag { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        npcAI = GetComponentInChildren<NpcAI>();
    }
    protected override void Start()
    {
        base.Start();
    }
    protected override void Update()
    {
        base.Update();
    }
    private void SetHealth(int health)
    {
        // Health and MaxHealth get the same value, so the NPC starts at full health.
        Health = MaxHealth = health;
    }
    /// <summary>
    /// Subclasses assign this as their hitbox's onHit. It deals the damage value computed in
    /// SetAbility.
    /// </summary>
    protected virtual void OnHit(HitCollider hitCollider, Character target, int penetrationCount)
    {
        target.Hit(damage, HitType.Normal, false, true);
    }
    /// <summary>
    /// Only the AttackRight event is handled; it opens the attack window when isAttack is true and closes
    /// it when false.
    /// </summary>
    public override void AttackEvent(bool isAttack, int attackEvent)
    {
        CharacterAnimator.AttackEvent ae = (CharacterAnimator.AttackEvent)attackEvent;
        if (isAttack)
        {
            switch (ae)
            {
                case CharacterAnimator.AttackEvent.AttackRight:
                    AttackStart();
                    break;
            }
        }
        else
        {
            switch (ae)
            {
                case CharacterAnimator.AttackEvent.AttackRight:
                    AttackStop();
                    break;
            }
        }
    }
    protected virtual void AttackStart()
    {
        if (audioSource != null && attackSound != null && attackSound.Length > 0)
        {
            // Random.Range with int arguments excludes the upper bound, so the index stays between
            // 0 and Length-1.
            AudioClip clip = ResourceMgr.GetSound(attackSound[UnityEngine.Random.Range(0, attackSound.Length)]);
            audioSource.PlayOneShot(clip);
        }
    }
    protected virtual void AttackStop()
    {

    }
    /// <summary>
    /// Called last in SetAbility, after all stats are set. NpcRanged uses it to find its shoot
    /// point.
    /// </summary>
    protected virtual void Initialize()
    {

    }
    public void SetAbility(NpcAbility _ability, string _id, int _level, string _tag)
    {
        id = _id;
        level = _level;
        NpcTag = _tag;

        // Has to be set before RestMoveSpeed below, which calls npcAnimator.SetMoveSpeed.
        npcAnimator = this.GetComponentAnimator<NpcAnimator>();
        characterAnimator = npcAnimator;
        npcAI.SetAnimator(npcAnimator);

        characterParts.Reset();

        ability = _ability;
        // The level is applied before any level-based value is read below.
        ability.SetLevel(level);

        damage = (int)ability.GetAbilityLevel(NpcAbility.LevelValue.Damage);
        SetHealth((int)ability.GetAbilityLevel(NpcAbility.LevelValue.Health));
        // Scaled by 0.01, so a table value of 150 gives 1.5 before the cap in RestMoveSpeed.
        RestMoveSpeed(ability.GetAbilityLevel(NpcAbility.LevelValue.MoveSpeed) * 0.01f);

        experience = (int)ability.GetAbilityOther(NpcAbility.OtherValue.Experience);
        score = (int)ability.GetAbilityLevel(NpcAbility.LevelValue.Score);

        // Tracks the largest drop weight.
        int r = 0;
        dropList.Clear();
        // OtherValue values 1 to 9 become keys drop001 to drop009. Any weight of zero or less is
        // skipped.
        for (int i = 1; i <= 9; i++)
        {
            int drop = (int)ability.GetAbilityOther((NpcAbility.OtherValue)i);
            if (drop > 0)
            {
                dropList.Add(string.Format("drop00{0}", i), drop);
                if(drop > r)
                    r = drop;
            }
        }
        // If no weight reaches 100, a no-drop entry with weight 100 is added. For example,
        // drop001=20 and drop002=30 give the weights 20, 30 and null=100. If any weight is 100 or
        // more, there is no null entry, so an item always drops. With no drops at all, null is the
        // only entry.
        if(r < 100)
            dropList.Add("null", 100);

        Initialize();
    }
    protected override void RestMoveSpeed(float speed)
    {
        // The cap applies before moveSpeedOffset, so a raw 3.0 becomes 2.5 and is then multiplied
        // by the offset. The result can therefore exceed 2.5.
        if (speed > 2.5f)
        {
            speed = 2.5f;
        }
        speed *= moveSpeedOffset;
        npcAI.SetSpeed(speed);
        npcAnimator.SetMoveSpeed(speed);
    }
    public override void Hit(int damage, bool isCritical, bool isAnim)
    {
        // Critical and normal hits show different floating text and play different sounds, both at
        // the collider center.
        if(!isCritical)
        {
            UICaracterMessage.EnemyHit(transform.position + characterCollider.center, damage);
            audioSource.PlayOneShot(ResourceMgr.GetSound("Gun_Hit_02"));
        }
        else
        {
            UICaracterMessage.EnemyCritical(transform.position + characterCollider.center, damage);
            audioSource.PlayOneShot(ResourceMgr.GetSound("Gun_Cri_Hit_01"));
        }
        
        // Not clamped, so Health can go below zero.
        Health -= damage;
        characterParts.HitEffect();
        if (Health <= 0)
        {
            Dead();
        }
        else if ((currentDebuffs & Debuff.Stun) == 0)
        {
            if (!isUncontroll && isAnim)
            {
                if(isHitType) {
                    // An int range of 0 to 2 yields 0 or 1, which selects one of two hit
                    // animations.
                    int s = UnityEngine.Random.Range(0, 2);
                    npcAnimator.AnimType(CharacterAnimator.hashIds.HitType, s);
                }

                npcAnimator.Hit();
            }
        }
    }
    private void RandomItem()
    {
        string it = CustomMathf.WeightedRandomizer<string>(dropList);
        // "null" is the no-drop key that SetAbility adds.
        if(it != "null")
        {
            ShopItemInfo info = TableMgr.GetItemInfo(EItemType.Drop, it);
            DropItem drop = CustomMathf.Instantiate<DropItem>(ResourceMgr.GetDropItem(info.modelName), transform.position);
            drop.SetData(info);
        }
    }
    public override void Dead()
    {
        base.Dead();
        npcAnimator.Dead();
        // Set after base.Dead and the death animation have been triggered.
        isDead = true;

        if (deadEffect != null)
        {
            // With a deadEffect, the renderers are hidden and the effect plays using the
            // character's material.
            characterParts.RendererDisable();
            CharacterDeadEffect effect = CustomMathf.Instantiate<CharacterDeadEffect>(deadEffect, transform);
            effect.Play(characterParts.GetMaterial());
        }
        if (DeadCallback != null)
            DeadCallback(this);
        EnemyMgr.EnemyDead(this);
        // The drop is rolled after the callback and EnemyMgr have been notified.
        RandomItem();
    }
}
