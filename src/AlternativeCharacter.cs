/*
 * Makes an invincible player-like character that ignores incoming hits and reads and writes Health
 * and Overheat on a separate target PlayerCharacter. SetTargetPlayerCharacter must run before
 * Health or Overheat is used, because both dereference the target.
 */
using UnityEngine;

public class AlternativeCharacter : PlayerCharacter
{
    public enum SkillValue
    {
        Deamage = 0
    }

    private PlayerCharacter targetPlayerCharacter;

    private PlayerSkill playerSkill;

    protected override void Start()
    {
        // The flag is set before base.Start runs.
        isInvincible = true;

        base.Start();
    }
    public int Health
    {
        get
        {
            return targetPlayerCharacter.Health;
        }
        set
        {
            targetPlayerCharacter.Health = value;
        }
    }
    public float Overheat
    {
        get
        {
            return targetPlayerCharacter.Overheat;
        }
        protected set
        {
            targetPlayerCharacter.Overheat = value;
        }
    }
    public void SetTargetPlayerCharacter(PlayerCharacter target)
    {
        targetPlayerCharacter = target;

        // Equips the first Weapon found among the children as the right-hand weapon.
        playerParts.EquipWeaponRight(GetComponentInChildren<Weapon>());

        playerSkill = gameObject.GetComponent<PlayerSkill>();
        // Fixes that weapon's damage at 200 whatever value it had.
        playerParts.WeaponRight.damage = 200;
    }
    
    /// <summary>
    /// Left empty, so hits have no effect on this character.
    /// </summary>
    public override void Hit(int damage, bool isCritical, bool isAnim)
    {

    }
}
