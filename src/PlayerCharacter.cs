/*
 * Sets the player up in two steps, SetAbility for health, speed and skill and then SetWeapon for
 * the hand weapon's heat and attack speed; from then on the animator's attack events drive firing.
 * Each shot adds heat and Update cools it between bursts, and firing stays blocked from reaching
 * OverheatMax until the heat is back to zero. On death the callback hands control to the revival
 * flow, and Revival restores the character and runs a timed invincibility whose remaining seconds
 * are written into GameDataMgr.ingameData so a saved run can resume it. Level-ups are routed by
 * type to the character ability, the skill ability or the equipped parts.
 */
using UnityEngine;
using System.Collections;

// The player's character: stats from CharacterTable, the hand weapons fired by the animation events,
// overheat, skills, item pick-ups and revival. The heavy-armour form (AlternativeCharacter) is one too.
public class PlayerCharacter : Character
{
    /// <summary>
    /// Per-level stat tables from the character info; GetValue reads the table of a stat at that
    /// stat's current level, so if MaxHealth is at level 2 it returns publicAbilitys[0][2].
    /// </summary>
    public class Ability : ObjectAbility
    {
        public Ability(CCharacterInfo info) : base(info)
        {
        }

        public float GetValue(Value value)
        {
            return publicAbilitys[(int)value][publicAbilityLevel[(int)value]];
        }

        /// <summary>
        /// The member order is the table index: MaxHealth is 0 and MoveSpeed is 1.
        /// </summary>
        public enum Value
        {
            MaxHealth,
            MoveSpeed,
        }
    }

    // The heavy-armour form gets no SetAbility and keeps this speed.
    public float moveSpeed = 5;

    /// <summary>
    /// Stays null until SetAbility runs, which is why Start checks it before sizing the health bar.
    /// </summary>
    private Ability ability;
    public PlayerAnimator playerAnimator { get; private set; }
    protected PlayerParts playerParts { get; private set; }

    public bool isInvincible { get; set; }
    public float Overheat { get; set; }
    public float OverheatMax { get; private set; }
    public bool isAttackPossibility { get; private set; }
    public float skill1RefreshTime { get; private set; }
    public bool isReload { get { return reloadWeapon != null; } }

    private PlayerSkill.Ability skillAbility;
    /// <summary>
    /// Set by SetWeaponValue from the right-hand weapon and added once per shot in AttackEvent.
    /// </summary>
    private float heatPerShot;
    private float cooling;
    private bool isFire;
    private RPG reloadWeapon;

    /// <summary>
    /// Seconds of invincibility after a revival.
    /// </summary>
    private float revivalTime = 5;
    /// <summary>
    /// Seconds the heavy-armour form lasts when Skill2 is used.
    /// </summary>
    private float heavyGunnerTime = 10;

    protected override void Awake()
    {
        base.Awake();
        playerParts = GetComponent<PlayerParts>();
        characterAnimator = playerAnimator = GetComponentAnimator<PlayerAnimator>();
        isAttackPossibility = true;
    }

    // The health bar is sized once every scene object is awake; SetAbility runs from IngameMgr.Awake.
    protected override void Start()
    {
        base.Start();
        if (ability != null)
            IngameUIMgr.SetHealth(MaxHealth);
    }

    protected override void Update()
    {
        base.Update();

        // The RPG reloads from its shot until ReloadEnd shows the next rocket.
        if (reloadWeapon != null && reloadWeapon.objRocket.activeSelf)
        {
            reloadWeapon = null;
            playerAnimator.Reload(false);
        }

        // Heat only falls while not firing, at cooling per second: 30 heat with cooling 10 takes 3
        // seconds, and firing is allowed again only at zero, not as soon as heat drops below the
        // maximum.
        if (!isFire && Overheat > 0)
        {
            Overheat -= cooling * Time.deltaTime;
            if (Overheat <= 0)
            {
                Overheat = 0;
                isAttackPossibility = true;
            }
        }
    }

    public void SetAbility(CCharacterInfo info)
    {
        ability = new Ability(info);
        // Both are set, so calling this also refills health to the new maximum.
        Health = MaxHealth = (int)ability.GetValue(Ability.Value.MaxHealth);
        moveSpeed = ability.GetValue(Ability.Value.MoveSpeed);

        if (GameDataMgr.playerData.selectSkills.Count > 0)
        {
            SkillInfo skillInfo = TableMgr.GetSkillInfo(GameDataMgr.playerData.selectSkills[0]);
            skillAbility = new PlayerSkill.Ability(skillInfo);
            skill1RefreshTime = skillInfo.coolTime;
        }
    }

    public void SetWeapon(string id)
    {
        WeaponInfo info = TableMgr.GetWeaponInfo(id);

        // PlayerParts finds the hand bones in its Start, which a character created this frame has not
        // run yet; the skin is already in place, so the bones are searched now.
        playerParts.Reset();
        playerParts.ReleaseWeapon();
        playerParts.EquipWeaponRight(info);

        characterAnimator = playerAnimator = GetComponentAnimator<PlayerAnimator>();
        playerAnimator.SetAnimatorController(info.aniControllerName);

        // Reads WeaponRight's stats, so it must come after EquipWeaponRight.
        SetWeaponValue();
    }

    void SetWeaponValue()
    {
        Weapon.Ability weaponAbility = playerParts.WeaponRight.ability;
        OverheatMax = weaponAbility.GetValue(Weapon.Ability.GunValue.Overheat);
        cooling = weaponAbility.GetValue(Weapon.Ability.GunValue.Cooling);
        heatPerShot = weaponAbility.GetAbility(1, 0);
        playerAnimator.AttackSpeed(weaponAbility.GetValue(Weapon.Ability.GunValue.AttackSpeed));
    }

    public void SetOverheat(float overheat)
    {
        Overheat = overheat;
        // Blocks attacks if the restored heat is at the cap but never unblocks them; that is left
        // to Update cooling to zero. An OverheatMax of 0 means no cap.
        if (OverheatMax > 0 && Overheat >= OverheatMax)
            isAttackPossibility = false;
    }

    Weapon GetWeapon(int attackEvent)
    {
        // Any event other than AttackLeft goes to the right-hand weapon.
        return attackEvent == (int)CharacterAnimator.AttackEvent.AttackLeft ? playerParts.WeaponLeft : playerParts.WeaponRight;
    }

    // Enter fires a shot (or starts a continuous weapon), Exit stops it; heat is added per shot and
    // cools only between Exit and the next Enter.
    public override void AttackEvent(bool isAttack, int attackEvent)
    {
        Weapon weapon = GetWeapon(attackEvent);
        if (weapon == null)
            return;

        // Stopping is handled before the dead, overheat and reload checks so a weapon is always
        // told to stop.
        if (!isAttack)
        {
            weapon.Stop();
            isFire = false;
            return;
        }

        if (isDead || !isAttackPossibility || reloadWeapon != null)
            return;

        weapon.Attack();
        isFire = true;

        Overheat += heatPerShot;
        // With a max of 100 and 12 heat per shot, a shot at 96 heat goes to 108, is clamped to 100
        // and blocks firing until the heat cools to zero.
        if (OverheatMax > 0 && Overheat >= OverheatMax)
        {
            Overheat = OverheatMax;
            isAttackPossibility = false;
            isFire = false;
            playerParts.StopAttack();
        }

        // The RPG blocks further shots through reloadWeapon until Update sees its rocket object
        // active again.
        if (weapon is RPG)
        {
            reloadWeapon = (RPG)weapon;
            weapon.Reload();
            playerAnimator.Reload(true);
        }
    }

    public override void AttackWait()
    {
        Weapon weapon = GetWeapon((int)CharacterAnimator.AttackEvent.AttackRight);
        if (weapon != null)
            weapon.AttackWait();
    }

    public override void Hit(int damage, bool isCritical, bool isAnim)
    {
        // An invincible player takes no damage and shows no hit message.
        if (isInvincible)
            return;

        UICaracterMessage.PlayerHit(transform.position + characterCollider.center, damage);
        Health -= damage;
        characterParts.HitEffect();

        if (Health <= 0)
        {
            Health = 0;
            Dead();
        }
    }

    public override void Dead()
    {
        // The callback is only invoked if one was set on the character.
        base.Dead();
        isFire = false;
        playerParts.StopAttack();
        playerAnimator.Dead();

        if (DeadCallback != null)
            DeadCallback(this);
    }

    // The body stays for a revival.
    public override void DeadEvent(int type)
    {
    }

    // 0 gold: health and a shield; 1 crystal and 2 ad: the same in the heavy-armour form.
    public void Revival(int type)
    {
        // Any type other than 0 leads to the heavy-armour form in RevivalProcess.
        isDead = false;
        Health = MaxHealth;
        Overheat = 0;
        isAttackPossibility = true;
        playerAnimator.Revival();

        // Counts every revival of the run, whatever its type.
        GameDataMgr.ingameData.playerInfo.revaivalCount++;
        StartCoroutine(RevivalProcess(type != 0));
    }

    IEnumerator RevivalProcess(bool isMiniGun)
    {
        GameDataMgr.IngamePlayerInfo info = GameDataMgr.ingameData.playerInfo;
        info.isRevivalMiniGunState = isMiniGun;

        PlayerCharacter target = this;
        // The effect follows the heavy-armour character in that case, while invincibility is still
        // set on this character.
        if (isMiniGun)
        {
            PlayerMgr.Instance.ChangeMinigun(false);
            target = PlayerMgr.Instance.alternativeCharacter;
        }

        Transform tf = CustomMathf.Instantiate<Transform>(ResourceMgr.GetEffect("FX_Item_Revive_Immortal"), target.transform.position);
        tf.gameObject.AddComponent<UITargetPosition>().target = target.transform;

        isInvincible = true;
        StateColorCheck();

        float time = revivalTime;
        // Counts down by frame time, about 300 frames at 60 fps for 5 seconds, and writes the
        // remainder each frame before yielding.
        while (time > 0)
        {
            // Saved with the game, so a continued game resumes the rest (PlayerMgr.RevivalProcess).
            info.revaivalTime = time;
            yield return 0;
            time -= Time.deltaTime;
        }
        info.revaivalTime = 0;

        Destroy(tf.gameObject);
        isInvincible = false;
        StateColorCheck();
        // Runs after invincibility ends for both revival types.
        PlayerMgr.Instance.ChangeReturn(true);
    }

    // Health is already back to MaxHealth (PlayerAbilityMgr).
    public void LevelUp()
    {
        UICaracterMessage.Recovery(transform.position + characterCollider.center, MaxHealth);
    }

    // A drop's value[] = [health restored, gold gained].
    public void ItemAcquisition(ShopItemInfo itemInfo)
    {
        // The drop values are truncated to whole numbers.
        int recovery = (int)itemInfo.value[0];
        int gold = (int)itemInfo.value[1];

        if (recovery > 0)
        {
            // Recovery never takes health above MaxHealth.
            Health = Mathf.Clamp(Health + recovery, 0, MaxHealth);
            UICaracterMessage.Recovery(transform.position + characterCollider.center, recovery);
        }

        if (gold > 0)
        {
            // This is the run's gold, not the profile gold.
            GameDataMgr.ingameData.playerInfo.gold += gold;
            NGUITools.PlaySound(ResourceMgr.GetSound("Ingame_gold_get"));
        }
    }

    // OVP: the helicopter at the skill's level.
    public void Skill1()
    {
        SupportingFire.CreateSkill(skillAbility.GetAbilityLevel((int)AbilityType.Skill, 0));
    }

    // nOC: the heavy-armour form for heavyGunnerTime seconds.
    public void Skill2()
    {
        StartCoroutine(HeavyGunnerProcess());
    }

    IEnumerator HeavyGunnerProcess()
    {
        PlayerMgr.Instance.ChangeMinigun(true);
        // WaitForSeconds uses scaled time, so a changed time scale changes how long the form
        // lasts.
        yield return new WaitForSeconds(heavyGunnerTime);
        PlayerMgr.Instance.ChangeReturn(true);
    }

    public int GetAbilityLevel(int type, int characterType, int abilityType)
    {
        // The branch is chosen by characterType, which is also passed on as the first argument;
        // any other value returns 0.
        switch ((AbilityType)characterType)
        {
            case AbilityType.Character:
                return ability.GetAbilityLevel(characterType, abilityType);
            case AbilityType.Skill:
                return skillAbility.GetAbilityLevel(characterType, abilityType);
            case AbilityType.Weapon:
                return playerParts.GetEquipLevel(characterType, abilityType);
        }
        return 0;
    }

    public void SetAbilityLevelUp(int type, int characterType, int abilityType, int level)
    {
        switch ((AbilityType)characterType)
        {
            case AbilityType.Character:
                ability.SetLevelUp(characterType, abilityType, level);
                // More max health also raises the current health by the difference.
                int maxHealth = (int)ability.GetValue(Ability.Value.MaxHealth);
                // With max health going from 100 to 120 and health at 70, health becomes 90.
                Health += maxHealth - MaxHealth;
                MaxHealth = maxHealth;
                moveSpeed = ability.GetValue(Ability.Value.MoveSpeed);
                IngameUIMgr.SetHealth(MaxHealth);
                break;
            case AbilityType.Skill:
                skillAbility.SetLevelUp(characterType, abilityType, level);
                break;
            case AbilityType.Weapon:
                playerParts.EquipLevelUp(characterType, abilityType, level);
                // A weapon level-up can change overheat, cooling, heat per shot and attack speed,
                // so they are read again.
                SetWeaponValue();
                break;
        }
    }

    public override void StateColorCheck()
    {
        // The invincible tint takes the place of any other state colour while it lasts.
        if (isInvincible)
            characterParts.StateColor(new Color(1f, 0.9f, 0.5f, 1f));
        else
            base.StateColorCheck();
    }
}
