/*
 * Base for weapons that fire from bulletPoint, with a helper that gives a bullet start point set
 * back from the muzzle.
 */
using UnityEngine;

public abstract class Ranged : Weapon
{
	public GameObject bulletPrefab;
	public Transform bulletPoint;

	protected float bulletPointLength { get; private set; }

	protected override void Awake ()
	{
		base.Awake();

		bulletPointLength = 0f;	
	}

	protected Vector3 GetStartBulletPoint(Vector3 dir)
	{
		// Zero means not measured yet; the muzzle's forward offset in the character's local space
		// is measured once and cached.
		if( bulletPointLength == 0f )
		{
			bulletPointLength = targetCharacter.transform.InverseTransformPoint( bulletPoint.position ).z;
		}

		// Steps back from the muzzle along dir by that offset; with an offset of 1.2 the start is
		// 1.2 units behind the muzzle.
		return bulletPoint.position + dir * -1 * bulletPointLength;
	}
}
