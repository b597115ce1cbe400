/*
 * Drives enemy spawning from one coroutine and keeps the live roster that other code queries.
 * GameStart runs once: it loads the stage, finds the EnemyPoints and starts WaveProcess. Each
 * spawn is recorded in enemys with the table entry it came from, and that record caps how many of
 * an entry live at once. EnemyDead removes the record and credits the kill, and the static helpers
 * reach the roster through Instance to find, push or clear enemies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs the waves of the stage table at the scene's EnemyPoints and keeps the living enemies. A wave
/// ends when its kills reach nextKillCount; after the last wave the last one repeats until the run
/// ends. Kills, waves and score are written into GameDataMgr.ingameData.
/// </summary>
public class EnemyMgr : SingletonMonoBehaviour<EnemyMgr>
{
    public string stageId = "S001";
    public float spawnDelay = 1f;
    /// <summary>
    /// Seconds a dead enemy's body stays before EnemyDead's delayed Destroy removes it.
    /// </summary>
    public float corpseTime = 5f;
    public GameObject positionIconPrefab;
    public Transform positionIconRoot;

    private static PlayerCharacter _target;

    private StageInfo stageInfo;
    private EnemyPoint[] enemyPoints;
    private Dictionary<NpcCharacter, StageInfo.EnemyInfo> enemys = new Dictionary<NpcCharacter, StageInfo.EnemyInfo>();
    private int waveKillCount;
    private bool isStart = false;

    /// <summary>
    /// What every enemy chases: the player, or the form SetEnemyTarget gave.
    /// </summary>
    public static PlayerCharacter target
    {
        get
        {
            // Unity's null comparison is also true for a destroyed player, so the getter then
            // fetches PlayerMgr's current character again.
            if (_target == null)
                _target = SingletonMonoBehaviour<PlayerMgr>.Instance.playerCharacter;
            return _target;
        }
    }

    void Start()
    {
        // A continued run starts at once at its saved wave; a new one waits for PlayerAbilityMgr.
        if (GameDataMgr.isContinueState)
            GameStart();
    }

    public void GameStart()
    {
        if (isStart)
            return;
        isStart = true;

        stageInfo = TableMgr.GetStageInfo(stageId);
        enemyPoints = FindObjectsOfType<EnemyPoint>();
        // The wave index below is waveCount - 1, so a stored 0 is raised to 1.
        if (GameDataMgr.ingameData.enemyInfo.waveCount < 1)
            GameDataMgr.ingameData.enemyInfo.waveCount = 1;
        IngameUIMgr.EnemyKill(GameDataMgr.ingameData.enemyInfo.enemyCount);

        StartCoroutine(WaveProcess());
    }

    IEnumerator WaveProcess()
    {
        while (true)
        {
            int waveCount = GameDataMgr.ingameData.enemyInfo.waveCount;
            IngameUIMgr.Weave(waveCount);
            // Past the end of the table the last wave repeats: with 3 waves and waveCount 5, the
            // index is min(5, 3) - 1 = 2.
            StageInfo.WaveInfo wave = stageInfo.waveInfos[Mathf.Min(waveCount, stageInfo.waveInfos.Count) - 1];
            int[] spawnCounts = new int[wave.enemyInfos.Count];
            waveKillCount = 0;

            // Checked once per pass, after the delay. Enemies left from an earlier wave still add
            // to this wave's kills, and when the same wave repeats they also count against the
            // entry's live cap.
            while (waveKillCount < wave.nextKillCount)
            {
                List<EnemyPoint> points = new List<EnemyPoint>();
                foreach (EnemyPoint point in enemyPoints)
                {
                    if (point != null && !point.IsCollision)
                        points.Add(point);
                }

                // Each pass spawns at most one enemy per entry, each at a different free point.
                // With fewer free points than entries, the later entries wait for the next pass.
                for (int i = 0; i < wave.enemyInfos.Count && points.Count > 0; i++)
                {
                    StageInfo.EnemyInfo info = wave.enemyInfos[i];
                    // totalCount caps spawns for the whole wave, while maxCount caps how many of
                    // this entry are alive at once.
                    if (spawnCounts[i] < info.totalCount && AliveCount(info) < info.maxCount)
                    {
                        int index = Random.Range(0, points.Count);
                        Spawn(info, points[index].transform.position);
                        points.RemoveAt(index);
                        spawnCounts[i]++;
                    }
                }
                yield return new WaitForSeconds(spawnDelay);
            }

            GameDataMgr.ingameData.enemyInfo.waveCount = waveCount + 1;
        }
    }

    int AliveCount(StageInfo.EnemyInfo info)
    {
        int count = 0;
        foreach (StageInfo.EnemyInfo value in enemys.Values)
        {
            // Counts by entry object, so entries that are separate objects are capped separately
            // even if they name the same enemy.
            if (value == info)
                count++;
        }
        return count;
    }

    void Spawn(StageInfo.EnemyInfo info, Vector3 position)
    {
        NpcAbility ability = TableMgr.GetEnemyInfo(info.enemyId);
        Quaternion rotation = Quaternion.identity;
        // Faces the target on the ground plane. Spawning right at the target's position keeps the
        // identity rotation.
        if (target != null)
        {
            Vector3 dir = target.transform.position - position;
            dir.y = 0;
            if (dir != Vector3.zero)
                rotation = Quaternion.LookRotation(dir);
        }

        NpcCharacter enemy = CustomMathf.Instantiate<NpcCharacter>(ResourceMgr.GetRandomCharacterSkin(ability.modalName), position, rotation);
        enemy.gameObject.tag = info.tag;
        enemy.SetAbility(ability, info.enemyId, info.level, info.tag);
        enemys.Add(enemy, info);

        if (positionIconPrefab != null)
        {
            UIEnemyPositionIcon icon = CustomMathf.Instantiate<UIEnemyPositionIcon>(positionIconPrefab, positionIconRoot);
            icon.SetTarget(enemy, info.enemyId);
            icon.isShow = true;
            enemy.positionIcon = icon;
        }
    }

    public static void EnemyDead(NpcCharacter enemy)
    {
        // An enemy is counted once, however many death paths report it.
        if (!Instance.enemys.Remove(enemy))
            return;

        Instance.waveKillCount++;
        GameDataMgr.ingameData.enemyInfo.enemyCount++;
        GameDataMgr.ingameData.playerInfo.score += enemy.score;
        PlayerAbilityMgr.EnemyDead(enemy);
        IngameUIMgr.EnemyKill(GameDataMgr.ingameData.enemyInfo.enemyCount);

        Destroy(enemy.gameObject, Instance.corpseTime);
    }

    /// <summary>
    /// Living enemies within radius, leaving out exclude; with isSort the nearest come first.
    /// </summary>
    public static NpcCharacter[] AreaFindEnemys(Vector3 position, float radius, bool isSort = false, NpcCharacter[] exclude = null)
    {
        List<NpcCharacter> list = new List<NpcCharacter>();
        foreach (NpcCharacter enemy in Instance.enemys.Keys)
        {
            if (enemy == null || enemy.isDead || (exclude != null && System.Array.IndexOf(exclude, enemy) >= 0))
                continue;
            // Squared distances avoid a square root: radius 3 keeps enemies whose squared distance
            // is at most 9.
            if ((enemy.transform.position - position).sqrMagnitude <= radius * radius)
                list.Add(enemy);
        }

        if (isSort)
            list.Sort((a, b) => (a.transform.position - position).sqrMagnitude.CompareTo((b.transform.position - position).sqrMagnitude));
        return list.ToArray();
    }

    /// <summary>
    /// Pushes the enemies in the radius away from the centre.
    /// </summary>
    public static void SetEnemyExplosion(float power, Vector3 position, float radius)
    {
        foreach (NpcCharacter enemy in AreaFindEnemys(position, radius))
        {
            Vector3 dir = enemy.transform.position - position;
            // Flattened so the push is horizontal. An enemy exactly at the centre normalizes to
            // zero and is not pushed; otherwise power is added to Character.Force and decays from
            // there.
            dir.y = 0;
            enemy.Force(dir.normalized * power);
        }
    }

    public static void SetEnemyTarget(PlayerCharacter target)
    {
        // Passing null makes the next read of target fall back to the player.
        _target = target;
    }

    public static void EnemyDebuffClearAll()
    {
        foreach (NpcCharacter enemy in Instance.enemys.Keys)
        {
            if (enemy != null)
                enemy.DebuffClear();
        }
    }
}
