/*
 * Shared game enums. ShopModel values are implicitly 0 to 4, so each same-named BuyType is one
 * higher, with Gacha at 0.
 */
using UnityEngine;

public enum ShopModel
{
    Character,
    Weapon,
    Pet,
    Item,
    Skill
};

public enum BuyType
{
    Gacha = 0,
    Character = 1,
    Weapon = 2,
    Pet = 3,
    Item = 4,
    Skill = 5
};

public enum HitType
{
    Normal = 0,
};

public enum GoodsType
{
    Gold = 0,
    Crystal = 1,
    None = 2
};


public enum EItemType
{
    Shop = 0,
    Drop = 1,
}
