/*
 * Base for ranged enemies. After SetAbility, it finds the transform named by shoopPointName under
 * the character parts object and stores it as shootPoint.
 */
using UnityEngine;

public abstract class NpcRanged : NpcCharacter
{
    public string shoopPointName;

    protected Transform shootPoint;

    protected override void Start()
    {
        base.Start();
    }
    protected override void Initialize()
    {
        shootPoint = CharacterParts.GetParts(characterParts.gameObject, shoopPointName);
    }
}
