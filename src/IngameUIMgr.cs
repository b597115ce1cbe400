/*
 * Runs the gameplay HUD and the pause/options flow. Each frame Update pulls health, overheat, exp
 * and play time from the player character and PlayerAbilityMgr and eases the gauges toward them.
 * Static setters let other code push kill count, wave, level, health-bar width and bullets through
 * the lazily found Instance; they do nothing if there is none. Escape goes through the popupMono
 * stack, whose bottom is this object, to Close, which toggles the option panel. ClickOptionShow
 * saves Time.timeScale and freezes time; ClickOptionHide restores it. App pause also opens the
 * panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IngameUIMgr : LobbyMono
{
	private static IngameUIMgr _instance;
	public IngameOption option;
	public UIProgressBar healthGauge;         // UI for player infomation.
	public UIProgressBar expGauge;
	public UIProgressBar overheatGauge;
	public UILabel       Health;
	public UILabel       level;
    public UILabel timer;
	public UILabel       kill;
	public UILabel       BulletCount;
	public UILabel       wave;
	public UISkillButton skillButton;

	/// <summary>
	/// Health value matching defaulthealthWidth; SetHealth scales the bar width against it.
	/// </summary>
	int defaultHealth = 100;

    			

	PlayerCharacter playerCharacter;    // PlayerCharacterController object.
	PlayerAbilityMgr playerAbility;     // PlayerAbilityMgr object.

	// animation properties.
	public Stack<LobbyMono> popupMono 	{ get ; private set; }
	public bool				isOptionState { get; private set ; }
	float healthVelocity;               // smoothdamp property.
	float expVelocity;
	int   defaulthealthWidth;           // health bar default width.

    float currentTimeScale;

	/// <summary>
	/// Keeps coOverHeat from being started again while it is already blinking.
	/// </summary>
	bool isOverHeatCoroutin;
	bool isOverHeatFadein;

    bool bPaused = false;

	/// <summary>
	/// Properties.
	/// </summary>
	public static IngameUIMgr Instance {
		get{
			// Found once with FindObjectOfType and cached; if no HUD exists it stays null and the
			// static setters return early.
			if(_instance == null)
				_instance = FindObjectOfType<IngameUIMgr>();
			return _instance;
		}
	}

	/// <summary>
	/// Monobehaviour events.
	/// </summary>
	void Awake()
	{ 
		popupMono = new Stack<LobbyMono> ();
		// This object sits at the bottom of the stack, so with no popup above it Escape reaches
		// this object's Close.
		popupMono.Push (this);

		// set health infomation.
		expGauge.value = 0;

		// get components.
		playerAbility   = GetComponentInChildren<PlayerAbilityMgr> ();

		// set default size.
		defaulthealthWidth = healthGauge.GetComponent<UIWidget> ().width;
       
		// Goes through Instance, which locates this object if it isn't cached yet, so the label
		// starts at "Lv.01".
		SetLevel (1);

		isOptionState = false;
	}

	void Start()
	{   
		playerCharacter   = SingletonMonoBehaviour<PlayerMgr>.Instance.playerCharacter;
       
		healthGauge.value = (float)playerCharacter.Health / playerCharacter.MaxHealth;

		// exp setting.
		if (playerAbility != null) {
			expGauge.value = playerAbility.ExpPercent;
		}

        // The button gets the first selected skill and its cooldown; with no skill selected it is
        // hidden.
        if (GameDataMgr.playerData.selectSkills.Count != 0)
        {
            skillButton.Setting(GameDataMgr.playerData.selectSkills[0], GameDataMgr.ingameData.playerInfo.skillCoolTime);
        }
        else
        {
            NGUITools.SetActive(skillButton.gameObject, false);
        }
        option.gameObject.SetActive(false);
	}

	/// <summary>
	/// Blinks the overheat gauge while attacks are locked. Alpha falls by 2 per second until below
	/// 0.1, then rises until above 1, and repeats. Once attacks are allowed again, both alphas go
	/// back to 1 and the flag clears. It uses Time.deltaTime, so the blink freezes while the
	/// options panel has time scale 0.
	/// </summary>
	IEnumerator coOverHeat()
	{
		isOverHeatCoroutin = true;
		isOverHeatFadein = false;

		while(!playerCharacter.isAttackPossibility)
		{
			if(!isOverHeatFadein)
			{
				overheatGauge.backgroundWidget.alpha -= Time.deltaTime * 2.0f;
                overheatGauge.foregroundWidget.alpha -= Time.deltaTime * 2.0f;

				if(overheatGauge.backgroundWidget.alpha < 0.1f)
				{
					isOverHeatFadein = true;
				}
			}
			else
			{
				overheatGauge.backgroundWidget.alpha += Time.deltaTime * 2.0f;
                overheatGauge.foregroundWidget.alpha += Time.deltaTime * 2.0f;

				if(overheatGauge.backgroundWidget.alpha > 1.0f)
				{
					isOverHeatFadein = false;
				}
			}

			yield return 0;
		}

		overheatGauge.backgroundWidget.alpha = 1.0f;
		overheatGauge.foregroundWidget.alpha = 1.0f;

		isOverHeatCoroutin = false;
	}

	void Update()
	{
		// refresh health status.
		if (playerCharacter != null) {
			Health.text = CustomMathf.StringFormat ("{0} / {1}", playerCharacter.Health, playerCharacter.MaxHealth);

			// Eases toward the health ratio with 0.3 s smoothing; the float cast keeps, e.g.,
			// 50/100 at 0.5 rather than integer 0.
			healthGauge.value = Mathf.SmoothDamp(healthGauge.value, (float)playerCharacter.Health / playerCharacter.MaxHealth, ref healthVelocity, 0.3f); 

			// On entering overheat, the gauge value and colour are set once and the blink starts;
			// while it runs neither branch here refreshes the value.
			if(playerCharacter.isAttackPossibility == false && !isOverHeatCoroutin)
			{
				float percent = playerCharacter.Overheat / playerCharacter.OverheatMax;

				overheatGauge.value = percent;
				// Colour goes from green at 0 to red at 1; 0.5 gives an even mix.
				overheatGauge.foregroundWidget.color = Color.Lerp(Color.green, Color.red, percent);

                StartCoroutine("coOverHeat");
            }

			if(playerCharacter.isAttackPossibility)
			{
				float percent = playerCharacter.Overheat / playerCharacter.OverheatMax;

				overheatGauge.value = percent;
				overheatGauge.foregroundWidget.color = Color.Lerp(Color.green, Color.red, percent);
			}
		}

		// refresh exp status.
		if (playerAbility != null) {
            
            // A zero exp value snaps the bar to empty instead of easing down.
            if (playerAbility.ExpPercent != 0)
            {
                expGauge.value = Mathf.SmoothDamp(expGauge.value, playerAbility.ExpPercent, ref expVelocity, 0.3f);
            }
            else
            {
                expGauge.value = 0.0f;
            }
            
        }

        if (playerAbility != null)
        {
            timer.text = CustomMathf.GetCountString(playerAbility.playTime);
        }

        // Escape closes whatever is on top of popupMono.
        if(Input.GetKeyUp(KeyCode.Escape))
		{
			popupMono.Peek().Close(popupMono);
		}
	}

    public override void Close(Stack<LobbyMono> popupMono)
    {
        // The panel toggles only while the player is alive and no result is showing.
        if (playerCharacter.isDead == false && IngameMgr.isResult == false)
        {
            if (!option.gameObject.activeSelf)
            {
                ClickOptionShow();
            }
            else
            {
                ClickOptionHide();
            }
        }  
    }

	/// <summary>
	/// Sets the texts.
	/// </summary>

	// set enemy kill count.
	public static void EnemyKill(int count)
	{
		if (Instance == null)
			return;

		Instance.kill.text = count.ToString ();
	}

	public static void Weave(int count)
	{
		if (Instance == null)
			return;

		Instance.wave.text = CustomMathf.StringFormat ("Wave {0}", count);
	}

	// set level
	public static void SetLevel(int _level)
	{
		if (Instance == null)
			return;

		// Pads to two digits: 5 → "Lv.05", while 123 stays "Lv.123".
		Instance.level.text = CustomMathf.StringFormat ("Lv.{0}", _level.ToString ("00"));
	}

	// set health
	public static void SetHealth(int val)
	{
		if (Instance == null)
			return;

		// width resize.
		UIWidget widget = Instance.healthGauge.GetComponent<UIWidget> ();
		// The width scales with health: val 150 with the default 100 and a base width of 200 gives
		// 300. The fill is then set to full.
		widget.width = (int)(Instance.defaulthealthWidth * (((float)val) / Instance.defaultHealth));

		// display max health
		Instance.healthGauge.value = 1.0f;
	}

	// exp bar cannot change => PlayerAbilityMgr UI has exp bar. that object change values automaticlly.
	public static void SetExp()
	{
		if (Instance == null)
			return;
	}

	public static void SetBulletCount(int count, int remain)
	{
		if (Instance == null)
			return;

		Instance.BulletCount.text = CustomMathf.StringFormat ("{0} / {1}", count, remain);
	}

	/// <summary>
	/// Events
	/// </summary>
	public void ClickOptionShow()
	{
		// The guard stops a second call from overwriting the saved time scale with the 0 set
		// below.
		if (isOptionState)
			return;

        // Saved before freezing so ClickOptionHide can restore it.
        currentTimeScale = Time.timeScale;
		isOptionState = true;
		
        CustomMathf.SetTimeScale(0.0f);

        option.gameObject.SetActive (true);

        SingletonMonoBehaviour<CubeZWarNative>.Instance.ShowSmartBanner();
    } 

	public void ClickOptionHide()
	{
		isOptionState = false;
        CustomMathf.SetTimeScale(currentTimeScale);

        option.gameObject.SetActive (false);
	}

	public void ClickSkill1()
	{
		// The skill fires only when SkillCheck accepts the given refresh time.
		if(skillButton.SkillCheck(playerCharacter.skill1RefreshTime))
		{
			playerCharacter.Skill1();
		}
	}

	public void ClickSkill2()
	{
		if( skillButton.SkillCheck(playerCharacter.skill1RefreshTime) )
		{
			playerCharacter.Skill2();
		}
	}

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {    
            bPaused = true;

            // Going to background opens the options (freezing time) only when the player is alive,
            // no result is shown and the ability manager isn't already paused; resuming only
            // clears bPaused, leaving the panel open.
            if (playerCharacter.isDead == false && !IngameMgr.isResult && (playerAbility == null || !playerAbility.isPause))
            {
                ClickOptionShow();
            }
        }
        else if (bPaused)
        {
            bPaused = false;
        }
    }
}
