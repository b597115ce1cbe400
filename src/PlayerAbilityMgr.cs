/*
 * Runs the in-run level and ability-upgrade loop. Start builds a pool of upgradable abilities from
 * the equipped weapon, character, pet and first selected skill, then either restores a saved run
 * or applies consumable items and starts the enemies. Enemy kills add experience through
 * EnemyDead, and Update turns a full experience bar into a level, which calls SelectionAbility to
 * open a weighted random choice of abilities. Show and Hide animate the choice panel while easing
 * the time scale between running and frozen, and SelectionCase applies the picked upgrade through
 * LevelUp. dicAbility holds every registered ability with its current level, while
 * abilityRandomList holds only those still below their last level, with their pick weights.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerAbilityMgr : SingletonMonoBehaviour<PlayerAbilityMgr>
{
    public UIAbilityCase[] caseAbilitys;

    public ContinueGameCount continueGameCount;

    new private Animation animation;

    private PlayerCharacter playerCharacter;
    private PetAI pet;

    /// <summary>
    /// Every ability registered in Start, keyed by ability Id; its AbilityBind carries the current
    /// level that LevelUp, SaveData and the selection panel read and change.
    /// </summary>
    private Dictionary<string, AbilityBind> dicAbility = new Dictionary<string, AbilityBind>();

    private float startTime;

    /// <summary>
    /// True while a selection panel is up or about to be; Show, Hide and SelectionCase check it to
    /// block a second panel, a double hide or a click with no panel.
    /// </summary>
    private bool isSelectShow;

    /// <summary>
    /// Ability Ids in the order they appear on the cases, so an OnClickCase index maps to an Id;
    /// SaveData copies it so a continued run can show the same choices.
    /// </summary>
    private List<string> listShowCase = new List<string>();

    public bool bSetLevel;

    /// <summary>
    /// Weighted pool for random picks, ability Id to probability. An ability leaves it once its
    /// level reaches levelValue.Length - 1, so it is never offered past its last value.
    /// </summary>
    private Dictionary<string, int> abilityRandomList = new Dictionary<string, int>();

    public int currecntExp { get; private set; }

    public List<int> LevelExp = new List<int>();

    public int currentLevel { get; private set; }

    public float ExpPercent
    {
        // Progress toward the next level as a fraction; Update levels up when it reaches 1.
        get { return (float)currecntExp / nextLevelExp; }
    }

    private int nextLevelExp
    {
        // Experience needed at the current level: level 1 reads LevelExp[0], and levels past the
        // list reuse the last entry; for LevelExp {10, 20}, level 5 clamps index 4 to 1 and needs
        // 20.
        get { return LevelExp[Mathf.Clamp(currentLevel - 1, 0, LevelExp.Count - 1)]; }
    }

    public float playTime { get; private set; }

    public bool isPause { get; private set; }

    private bool bIsSetCharacterLevel;

    private void Awake()
    {
        GetComponent<UIPanel>().alpha = 1;

        animation = GetComponent<Animation>();

        currecntExp = 0;
        currentLevel = 1;

        playTime = 0;

        // Stays paused until Start has finished its setup and fade.
        isPause = true;
    }

	// Use this for initialization
	IEnumerator Start ()
    {
        UIFadeInOut.TouchLock(true);

        playerCharacter = SingletonMonoBehaviour<PlayerMgr>.Instance.playerCharacter;
        pet = SingletonMonoBehaviour<PlayerMgr>.Instance.pet;

        // 무기는 스킬 선택을 받지 않는다
        // 무기 기본 능력 설정
        WeaponInfo wInfo = TableMgr.GetWeaponInfo(GameDataMgr.playerData.equipWeaponID);
        // Only abilities with more than one level value and a positive weight are registered;
        // Dictionary.Add throws on a repeated key, so each Id must appear once across weapon,
        // character, pet and skill.
        for (int iter = 0; iter < wInfo.PublicAbility.Length; ++iter)
        {
            AbilityValue value = TableMgr.GetAbilityValue(wInfo.PublicAbility[iter]);
            AbilityInfo info = TableMgr.GetAbilityInfo(value.infoId);

            if (value.levelValue.Length > 1 && info.probability > 0)
            {
                dicAbility.Add(info.Id, new AbilityBind(info, value));
                abilityRandomList.Add(info.Id, info.probability); 
            }
        }

        // 캐릭터 기본 능력 설정
        CCharacterInfo cInfo = TableMgr.GetCharacterInfo(GameDataMgr.playerData.equipCharacterID);
        for (int iter = 0; iter < cInfo.PublicAbility.Length; ++iter)
        {
            AbilityValue value = TableMgr.GetAbilityValue(cInfo.PublicAbility[iter]);
            AbilityInfo info = TableMgr.GetAbilityInfo(value.infoId);

            if (value.levelValue.Length > 1 && info.probability > 0)
            {
                dicAbility.Add(info.Id, new AbilityBind(info, value));
                abilityRandomList.Add(info.Id, info.probability);
            }
        }

        // 펫 기본 능력 설정
        if (SingletonMonoBehaviour<PlayerMgr>.Instance.pet != null)
        {
            PetInfo pInfo = TableMgr.GetPetInfo(SingletonMonoBehaviour<PlayerMgr>.Instance.pet.targetTypeId);
            for (int iter = 0; iter < pInfo.PublicAbility.Length; ++iter)
            {
                AbilityValue value = TableMgr.GetAbilityValue(pInfo.PublicAbility[iter]);
                AbilityInfo info = TableMgr.GetAbilityInfo(value.infoId);

                if (value.levelValue.Length > 1 && info.probability > 0)
                {
                    dicAbility.Add(info.Id, new AbilityBind(info, value));
                    abilityRandomList.Add(info.Id, info.probability);
                }
            }
        }

        // 스킬 기본 능력 설정
        if (GameDataMgr.playerData.selectSkills.Count != 0)
        {
            // Only the first selected skill contributes abilities.
            SkillInfo sInfo = TableMgr.GetSkillInfo(GameDataMgr.playerData.selectSkills[0]);
            for (int iter = 0; iter < sInfo.InnateAbility.Length; ++iter)
            {
                AbilityValue value = TableMgr.GetAbilityValue(sInfo.InnateAbility[iter]);
                AbilityInfo info = TableMgr.GetAbilityInfo(value.infoId);

                if (value.levelValue.Length > 1 && info.probability > 0)
                {
                    dicAbility.Add(info.Id, new AbilityBind(info, value));
                    abilityRandomList.Add(info.Id, info.probability);
                }
            }
        }

        // Plays the hide clip and samples it at a time far past its length, so the panel is posed
        // at the clip's end at once instead of animating.
        AnimationState state = animation["AbilitySelection_Hide"];
        animation.Play("AbilitySelection_Hide");
        state.time = 999999f;
        animation.Sample();

        // 이어서 게임하기 일 경우
        if (GameDataMgr.isContinueState)
        {
            // Time stays frozen while saved levels are reapplied and the screen fades in.
            CustomMathf.SetTimeScale(0);

            if (GameDataMgr.ingameData.playerInfo.abilityInfos.Count != 0)
            {
                foreach (KeyValuePair<string, int> iter in GameDataMgr.ingameData.playerInfo.abilityInfos)
                {
                    // Each saved ability is reapplied to the character or pet through LevelUp, and
                    // a maxed one leaves the random pool just as in SelectionCase.
                    AbilityBind ability = dicAbility[iter.Key];
                    LevelUp(ability.aInfo.code, iter.Value);

                    ability.level = iter.Value;

                    if (ability.level >= ability.aValue.levelValue.Length - 1)
                    {
                        abilityRandomList.Remove(ability.aInfo.Id); 
                    }
                }
            }

            // Cleared once applied, so the next SaveData writes the levels afresh.
            GameDataMgr.ingameData.playerInfo.abilityInfos.Clear();

            currentLevel = GameDataMgr.ingameData.playerInfo.level;
            playerCharacter.Health = GameDataMgr.ingameData.playerInfo.health;
            currecntExp = GameDataMgr.ingameData.playerInfo.exp;
            // Backdating startTime by the saved play time lets playTime continue from the save;
            // Time.time 5 with a saved 120 gives startTime -115.
            startTime = Time.time - GameDataMgr.ingameData.playerInfo.playTime;

            IngameUIMgr.SetLevel(Instance.currentLevel);

            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            UIFadeInOut.FadeOut();

            // A null list means no selection was open at save time, so the countdown runs and time
            // resumes when it reports start. Otherwise the saved choices are shown again with time
            // frozen, and isSelectShow lets the case buttons respond.
            if (GameDataMgr.ingameData.abilitySelectionList == null)
            {
                continueGameCount.Show(3f);

                while (!continueGameCount.isStart)
                {
                    yield return 0;
                }

                CustomMathf.SetTimeScale(1);
            }
            else
            {
                continueGameCount.Hide();

                ShowCase(GameDataMgr.ingameData.abilitySelectionList);
                state = animation["AbilitySelection_Show"];
                animation.Play("AbilitySelection_Show");
                state.time = 999999f;
                animation.Sample();

                CustomMathf.SetTimeScale(0);
                isSelectShow = true;
            }  
        }
        else
        {
            continueGameCount.Hide();

            // A fresh run applies the selected consumable items before play begins.
            CheckItem();

            bSetLevel = true;

            yield return new WaitForSeconds(0.1f);

            UIFadeInOut.FadeOut();

            // startTime is taken after the fade, so playTime counts from when the screen is
            // visible; enemies start three scaled seconds later.
            startTime = Time.time;
            yield return new WaitForSeconds(3.0f);
            SingletonMonoBehaviour<EnemyMgr>.Instance.GameStart();
        }

        // Both paths end unpaused, though a restored open panel keeps time frozen until a case is
        // picked.
        isPause = false;
    }

    private void Update()
    {
        playTime = Time.time - startTime;

        // At most one level is gained per frame, and the overflow carries: exp 25 against a need
        // of 10 leaves 15, which the next frame compares with the next level's need. A dead player
        // does not level, and health is refilled on each level.
        if (ExpPercent >= 1.0f && !playerCharacter.isDead)
        {
            playerCharacter.Health = playerCharacter.MaxHealth;

            currecntExp -= nextLevelExp;
            ++currentLevel;

            SelectionAbility(true);
        }
    }

    public void SaveData(bool pause)
    {
        // Saves only during the in-game scene.
        if (GameDataMgr.currentLoadLevel != GameDataMgr.Scene.Ingame)
            return;

        GameDataMgr.ingameData.playerInfo.level = currentLevel;
        GameDataMgr.ingameData.playerInfo.health = playerCharacter.Health;
        GameDataMgr.ingameData.playerInfo.exp = currecntExp;
        GameDataMgr.ingameData.playerInfo.playTime = playTime;

        // The shown choices are saved only while a panel is open; null tells the continue path in
        // Start to run the countdown instead.
        if (isSelectShow)
        {
            List<string> casecodes = new List<string>();

            for (int iter = 0; iter < listShowCase.Count; ++iter)
            {
                casecodes.Add(listShowCase[iter]);
            }

            GameDataMgr.ingameData.abilitySelectionList = casecodes;
        }
        else
        {
            GameDataMgr.ingameData.abilitySelectionList = null;
        }

        // Only abilities with a level above zero are written.
        foreach (KeyValuePair<string, AbilityBind> iter in dicAbility)
        {
            if (iter.Value.level > 0)
            {
                GameDataMgr.ingameData.playerInfo.abilityInfos.Add(iter.Key, iter.Value.level);
            }
        }

        GameDataMgr.ingameData.playerInfo.skillCoolTime = IngameUIMgr.Instance.skillButton.currentTiem;
    }

    /// <summary>
    /// Writes the current ability levels into the saved player info, the same as the end of
    /// SaveData but without the other fields.
    /// </summary>
    public void Validate()
    {
        foreach (KeyValuePair<string, AbilityBind> iter in dicAbility)
        {
            if (iter.Value.level > 0)
            {
                GameDataMgr.ingameData.playerInfo.abilityInfos.Add(iter.Key, iter.Value.level);
            }
        }
    }

    // 소모품 체크
    void CheckItem()
    {
        // Each selected shop item maps to one ability Id and sets that ability straight to the
        // item's first value rather than adding a level; item007 has no ability here and is
        // skipped.
        for (int iter = 0; iter < GameDataMgr.playerData.selectItem.Count; iter++)
        {
            string id = string.Empty;
            ShopItemInfo itemInfo = TableMgr.GetItemInfo(EItemType.Shop, GameDataMgr.playerData.selectItem[iter]);

            if ("item001" == itemInfo.Id)
                id = "4vZ";
            else if ("item002" == itemInfo.Id)
                id = "qnb";
            else if ("item003" == itemInfo.Id)
                id = "zX3";
            else if ("item004" == itemInfo.Id)
                id = "enT";
            else if ("item005" == itemInfo.Id)
                id = "NRP";
            else if ("item006" == itemInfo.Id)
                id = "nTW";
            else if ("item007" == itemInfo.Id)
                continue;

            AbilityBind ability = dicAbility[id];
            ability.level = (int)itemInfo.value[0];
            LevelUp(ability.aInfo.code, ability.level);


            // An item that lifts an ability to its last level removes it from the random pool.
            if (ability.aValue.levelValue.Length - 1 <= ability.level)
            {
                abilityRandomList.Remove(ability.aInfo.Id);
            }
        }
    }

    public void CharacterAbility(string abilityid, int level)
    {
        // Applies only on the first call; later calls return at once because bIsSetCharacterLevel
        // stays set.
        if (bIsSetCharacterLevel)
            return;

        AbilityBind ability = dicAbility[abilityid];
        ability.level = level;
        LevelUp(ability.aInfo.code, ability.level);


        if (ability.aValue.levelValue.Length - 1 <= level)
        {
            abilityRandomList.Remove(ability.aInfo.Id);
        }

        bIsSetCharacterLevel = true;
    }

    private void ShowCase(List<string> select)
    {
        // An empty list is logged to analytics and leaves the cases as they were.
        if (select.Count == 0)
        {
            GoogleAnalyticsV3.getInstance().LogException("스킬 선택 고갈", false);
            return;
        }

        // Cases past the list's length are hidden; three cases and two Ids fill cases 0 and 1 and
        // hide case 2. Ids are appended to listShowCase, which SelectionCase clears.
        for (int iter = 0; iter < caseAbilitys.Length; ++iter)
        {
            if (iter <= select.Count - 1)
            {
                caseAbilitys[iter].SetCase(dicAbility[select[iter]]);
                listShowCase.Add(select[iter]);
            }
            else
            {
                caseAbilitys[iter].gameObject.SetActive(false);
            }
        }
    }

    public static void EnemyDead(NpcCharacter enemy)
    {
        // Static so that enemies can report a kill without a reference; it does nothing when no
        // instance exists, and the experience value is truncated to int.
        if (_instance == null)
            return;

        Instance.currecntExp += (int)enemy.ability.GetAbilityOther(NpcAbility.OtherValue.Experience);
    }

    public static void SelectionAbility(bool isLevelUp)
    {
        if (Instance == null)
            return;

        // With an empty pool no panel opens, but a level-up still updates the level display and
        // the character.
        if (Instance.abilityRandomList.Count > 0)
        {
            // isPause is cleared again in SelectionCase.
            Instance.isPause = true;
            Instance.StartCoroutine(Instance.Show());
        }

        if(isLevelUp)
        {
            IngameUIMgr.SetLevel(Instance.currentLevel);
            Instance.playerCharacter.LevelUp();
        }
    }

    IEnumerator Show()
    {
        // Waits two scaled seconds; if a panel is already showing by then, this one is dropped, so
        // a level gained while a choice is pending gives no extra pick.
        yield return new WaitForSeconds(2.0f);

        if (isSelectShow)
            yield break;

        isSelectShow = true;

        List<string> randomCase = new List<string>();

        // Picks as many distinct Ids as the smaller of the case count and the pool size, redrawing
        // a weighted pick until it is new; a pool of 2 with 3 cases yields 2 picks.
        for (int iter = 0; iter < caseAbilitys.Length; ++iter)
        {
            if (iter > abilityRandomList.Count - 1)
            {
                break;
            }

            while(true)
            {
                string id = CustomMathf.WeightedRandomizer<string>(abilityRandomList);
                if (!randomCase.Contains(id))
                {
                    randomCase.Add(id);
                    break;
                }
            }
        }

        ShowCase(randomCase);

        JoystickController.Instance.isPause = true;

        AnimationState state = animation["AbilitySelection_Show"];
        animation.Play("AbilitySelection_Show");

        float animTime = 0;
        float time = 0;
        // Runs on unscaled time because the scale it sets falls to 0. SmoothStep eases the scale
        // from 1 to 0 over two seconds, giving 0.5 at one second. Progress halts while the options
        // screen is open, and the loop also waits until animTime exceeds the clip length.
        while (time < 2.0f || state.length >= animTime)
        {
            if (IngameUIMgr.Instance.isOptionState == false)
            {
                time += Time.unscaledDeltaTime;

                CustomMathf.SetTimeScale(Mathf.SmoothStep(1, 0, time / 2.0f));

                state.normalizedTime = animTime;
                animTime += Time.unscaledDeltaTime;
                animation.Sample();
            }
            yield return 0;
        }

        // Leaves time fully frozen until a case is clicked.
        CustomMathf.SetTimeScale(0);
    }

    IEnumerator Hide()
    {
        // Nothing to hide when no panel is showing.
        if (!isSelectShow)
            yield break;

        isSelectShow = false;

        AnimationState state = animation["AbilitySelection_Hide"];
        animation.Play("AbilitySelection_Hide");

        float animTime = 0;
        float time = 0;
        // Eases time back up along the same two-second SmoothStep curve, but exits once at least
        // one unscaled second has passed and animTime exceeds the clip length, then sets the scale
        // to 1 directly.
        while (time < 1.0f || state.length >= animTime)
        {
            if (IngameUIMgr.Instance.isOptionState == false)
            {
                time += Time.unscaledDeltaTime;

                CustomMathf.SetTimeScale(Mathf.SmoothStep(0, 1, time / 2.0f));

                state.normalizedTime = animTime;
                animTime += Time.unscaledDeltaTime;
                animation.Sample();
            }

            yield return 0;
        }

        CustomMathf.SetTimeScale(1);
    }

    /// <summary>
    /// Check Type => 
    /// 1 : Player.Curse
    /// 2 : Player.Buff
    /// 3 : Pet
    /// 4 : Common
    /// 
    /// 각각의 리스트에서 해당하는 Level 을 리턴한다
    /// </summary>
    public int GetLevel(int code)
    {
        // The code packs three decimal fields: 2315 gives type 2, characterType 3 and abilityType
        // 15. Types 1, 2 and 4 are read from the player character, type 3 from the pet, and any
        // other type returns 0.
        int type = code / 1000;
        int characterType = (code / 100) % 10;
        int abilityType = code % 100;

        int level = 0;
        if (type == 1 || type == 2 || type == 4)
        {
            level = playerCharacter.GetAbilityLevel(type, characterType, abilityType);
        }
        else if (type == 3)
        {
            level = pet.ability.GetAbilityLevel(characterType, abilityType);
        }

        return level;
    }

    /// <summary>
    /// Check Type => 
    /// 1 : Player.Curse
    /// 2 : Player.Buff
    /// 3 : Pet
    /// 4 : Common
    /// 
    /// 각각의 리스트에서 해당하는 Level 을 업데이트 한다
    /// </summary>
    public void LevelUp(int code, int level)
    {
        // Decoded the same way as in GetLevel; a type outside 1 to 4 changes nothing, and the pet
        // path also receives the type.
        int type = code / 1000;
        int characterType = (code / 100) % 10;
        int abilityType = code % 100;

        if (type == 1 || type == 2 || type == 4)
        {
           playerCharacter.SetAbilityLevelUp(type, characterType, abilityType, level);
        }
        else if (type == 3)
        {
            pet.PetLevelUp(type, characterType, abilityType, level);
        }
    }

    private void SelectionCase(int index)
    {
        // Clicks are ignored unless a panel is showing; Hide clears isSelectShow.
        if (!isSelectShow)
            return;

        isPause = false;
        JoystickController.Instance.isPause = false;
        StartCoroutine(Hide());

        // index is a case position, so listShowCase must still hold the shown Ids until the end.
        // The level rises by one and is applied; with 4 level values, level 3 is the last and
        // removes the ability from the pool.
        AbilityBind ability = dicAbility[listShowCase[index]];
        int level = ++ability.level;
        LevelUp(ability.aInfo.code, level);

        if (ability.aValue.levelValue.Length - 1 <= level)
        {
            abilityRandomList.Remove(ability.aInfo.Id);
        }

        GoogleAnalyticsV3.getInstance().LogEvent(GameDataMgr.playerData.equipWeaponID, "스킬선택 시 캐릭터 레벨 ", ability.aInfo.Id, currentLevel);
        // Builds a comma-separated list of the shown Ids for the analytics event.
        string str = string.Empty;
        for (int iter = 0; iter < listShowCase.Count; ++iter)
        {
            str += CustomMathf.StringFormat("{0}{1}", (iter != 0) ? ", " : string.Empty, listShowCase[iter]);
        }
        GoogleAnalyticsV3.getInstance().LogEvent(GameDataMgr.playerData.equipWeaponID, "스킬 선택", str, index);
        listShowCase.Clear();
    }

    /// <summary>
    /// Button handlers for the three cases, each passing its position to SelectionCase.
    /// </summary>
    public void OnClickCase1()
    {
        SelectionCase(0);
    }

    public void OnClickCase2()
    {
        SelectionCase(1);
    }

    public void OnClickCase3()
    {
        SelectionCase(2);
    }
}
