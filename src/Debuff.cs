/*
 * Bit flags, one bit per debuff, so Blaze | Poison equals 5.
 */
using UnityEngine;

[System.FlagsAttribute]
public enum Debuff
{
    None = 0,
    Blaze = 1 << 0,
    Freezing = 1 << 1,
    Poison = 1 << 2,
    Stun = 1 << 3,
    Fetters = 1 << 4,
    Slow = 1 << 5,
};
