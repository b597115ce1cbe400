/*
 * Adds nothing to NpcAI, so it behaves exactly like its base.
 */
using UnityEngine;

public class EnemyOppressorAI : NpcAI {
}
