/*
 * Empty abstract base for short-range weapons, adding nothing to Weapon.
 */
using UnityEngine;

public abstract class Shortrange : Weapon 

{
}
