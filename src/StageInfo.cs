/*
 * A stage is a scene plus an ordered list of waves. Each wave holds a kill count and enemy entries
 * with level, counts and tag.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageInfo {
	public string Id;
	public string nameId;
	public string sceneName;

	public List<WaveInfo> waveInfos;

	public class EnemyInfo
	{
		public string enemyId;
		public int level;
		public int totalCount;
		public int maxCount;
		public string tag;
	}

	public class WaveInfo
	{
		public int nextKillCount;
		public List<EnemyInfo> enemyInfos;
	}
}
