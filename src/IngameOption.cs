/*
 * Runs the in-game options panel, which has three toggles (shadows, effect sound, background
 * music) plus continue and exit. Start localizes the captions, sets each toggle label from the
 * saved flags in GameDataMgr.optionData, applies the saved audio state and then hides the panel,
 * so it stays hidden until something activates it. Each Click handler flips its flag, rewrites its
 * ON/OFF label and applies the change straight away. Disabling the panel hides the native banner,
 * and exit goes on to the result screen through IngameMgr.
 */
using UnityEngine;

public class IngameOption : MonoBehaviour 
{
    public IngameMgr ingameMgr;

    public UILabel lbShadowEffectBt;
    public UILabel lbEffectSountBt;
    public UILabel lbEffectBackgroundBt;
    public UILabel lbShadowEffect;
    public UILabel lbEffectSound;
    public UILabel lbEffectBackground;
    public UILabel lbContinue;
    public UILabel lbExit;
    public AudioSource backgroundSound;

    private float currentTimeScale;

    void Start()
    {
        // Loads the tables before the LocalizeString lookups below read from them.
        SingletonMonoBehaviour<TableMgr>.Instance.LoadTable();

        lbShadowEffect.text = TableMgr.LocalizeString("RtCC");
        lbEffectSound.text = TableMgr.LocalizeString("TNpg");
        lbEffectBackground.text = TableMgr.LocalizeString("LjTH");
        lbContinue.text = TableMgr.LocalizeString("tEh7");
        lbExit.text = TableMgr.LocalizeString("kIKj"); 

        // The ON/OFF labels mirror the saved flags, so they are correct before any click.
        lbShadowEffectBt.text = GameDataMgr.optionData.shadowEffect ? "ON" : "OFF";
        lbEffectSountBt.text = GameDataMgr.optionData.effectSound ? "ON" : "OFF";
        lbEffectBackgroundBt.text = GameDataMgr.optionData.backgroundSound ? "ON" : "OFF";

        if (GameDataMgr.optionData.backgroundSound)
        {
            backgroundSound.Play();
        }

        // With effect sound saved off, every AudioSource found now gets NGUITools.soundVolume,
        // except sources named "UI Ingame", which keep their own volume.
        if (!GameDataMgr.optionData.effectSound)
        {
            AudioSource[] audio = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
            for (int i = 0; i < audio.Length; ++i)
            {
                if (audio[i].name == "UI Ingame")
                {
                    continue;
                }
                audio[i].volume = NGUITools.soundVolume;
            }
        }

        gameObject.SetActive(false);
        
    }

    void OnDisable()
    {
        // Hides the banner that IngameUIMgr.ClickOptionShow shows; this runs on every path that
        // deactivates the panel, including ClickExit.
        SingletonMonoBehaviour<CubeZWarNative>.Instance.HideBanner();
    }

	public void ClickShadowEffect()
    {
        // The flag persists in optionData; on selects quality level 7 and off selects level 6.
        GameDataMgr.optionData.shadowEffect = !GameDataMgr.optionData.shadowEffect;

        if (GameDataMgr.optionData.shadowEffect)
        {
            lbShadowEffectBt.text = "ON";
            QualitySettings.SetQualityLevel(7);
        }
        else
        {
            lbShadowEffectBt.text = "OFF";
            QualitySettings.SetQualityLevel(6);
        }
    }

    public void ClickEffectSound()
    {
        // The toggle sets NGUITools.soundVolume to 1 or 0, then pushes it to every AudioSource in
        // the scene at this moment except "UI Ingame"; sources created later are not touched here.
        GameDataMgr.optionData.effectSound = !GameDataMgr.optionData.effectSound;

        if (GameDataMgr.optionData.effectSound)
        {
            lbEffectSountBt.text = "ON";
            NGUITools.soundVolume = 1.0f;
        }
        else
        {
            lbEffectSountBt.text = "OFF";
            NGUITools.soundVolume = 0.0f;
        }

        AudioSource[] audio = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
        for (int i = 0; i < audio.Length; ++i)
        {
            if (audio[i].name == "UI Ingame")
            {
                continue;
            }
            audio[i].volume = NGUITools.soundVolume;
        }
    }

    public void ClickEffectBackground()
    {
        GameDataMgr.optionData.backgroundSound = !GameDataMgr.optionData.backgroundSound;

        lbEffectBackgroundBt.text = GameDataMgr.optionData.backgroundSound ? "ON" : "OFF";
        if (GameDataMgr.optionData.backgroundSound)
        {
            backgroundSound.Play();
        }
        else
        {
            // Pause rather than Stop, so the next Play resumes the music where it left off.
            backgroundSound.Pause();
        }
    }

    public void ClickExit()
    {
        // Deactivating first fires OnDisable, which hides the banner before the result screen
        // appears.
        gameObject.SetActive(false);

        ingameMgr.ShowResult();
    }
}
