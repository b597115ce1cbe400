/*
 * Holds four integer arrays of bow damage values, one per bow kind.
 */
using UnityEngine;

public class BowDamageInfo {
	public int[] criticalBow;
	public int[] multishotBow;
	public int[] bomberBow;
	public int[] pierceBow;
}
