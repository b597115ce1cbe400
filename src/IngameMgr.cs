using UnityEngine;
using System.Collections;

/// <summary>
/// In-game flow: sets up the run (new or continued), offers a revival when the player dies, shows the
/// results and goes back to the lobby. The gold of a run is what was picked up.
/// </summary>
public class IngameMgr : MonoBehaviour
{
    public RevivalSelection revivalSelection;
    public IngameResult ingameResult;
    public float revivalDelay = 2f;

    public static bool isResult { get; private set; }

    PlayerAbilityMgr playerAbilityMgr;

    void Awake()
    {
        isResult = false;
        SingletonMonoBehaviour<TableMgr>.Instance.LoadTable();
        ResourceMgr.LoadInGameData();
        GameDataMgr.LoadData();
        GameDataMgr.currentLoadLevel = GameDataMgr.Scene.Ingame;

        if (!GameDataMgr.isContinueState)
            GameDataMgr.NewIngameData();

        SingletonMonoBehaviour<PlayerMgr>.Instance.SetIngameCharacter(PlayerDead);
    }

    void Start()
    {
        // Taken once here: PlayerAbilityMgr.EnemyDead gives exp only after Instance was asked for.
        playerAbilityMgr = SingletonMonoBehaviour<PlayerAbilityMgr>.Instance;
        UILoading.EndTiming();
    }

    void PlayerDead(Character character)
    {
        StartCoroutine(RevivalProcess());
    }

    /// <summary>
    /// After the death animation the revival popup opens; if it closes while the player is still
    /// dead (skip, back key), the run ends.
    /// </summary>
    IEnumerator RevivalProcess()
    {
        yield return new WaitForSeconds(revivalDelay);
        if (isResult)
            yield break;

        revivalSelection.gameObject.SetActive(true);
        revivalSelection.ShowRevivalSelection();
        IngameUIMgr.Instance.popupMono.Push(revivalSelection);

        while (revivalSelection.gameObject.activeSelf)
            yield return 0;

        if (SingletonMonoBehaviour<PlayerMgr>.Instance.playerCharacter.isDead)
        {
            if (IngameUIMgr.Instance.popupMono.Peek() == revivalSelection)
                IngameUIMgr.Instance.popupMono.Pop();
            ShowResult();
        }
    }

    public void ShowResult()
    {
        if (isResult)
            return;
        isResult = true;

        SingletonMonoBehaviour<PlayerMgr>.Instance.GameEnd();

        ingameResult.gameObject.SetActive(true);
        ingameResult.ShowResult();
    }

    public void ResetFadeIn()
    {
        UIFadeInOut.FadeIn(gameObject, "LoadLobby");
    }

    void LoadLobby()
    {
        CustomMathf.SetTimeScale(1);
        Application.LoadLevel(0);
    }

    /// <summary>
    /// Going to the background saves the run so that the lobby can continue it.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (!pause || isResult || SingletonMonoBehaviour<PlayerMgr>.Instance.playerCharacter.isDead)
            return;

        // PlayerAbilityMgr.SaveData adds every ability again.
        GameDataMgr.ingameData.playerInfo.abilityInfos.Clear();
        SingletonMonoBehaviour<PlayerMgr>.Instance.SaveData(true);
        playerAbilityMgr.SaveData(true);
        GameDataMgr.SaveIngameData();
    }
}
