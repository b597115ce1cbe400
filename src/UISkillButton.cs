/*
 * Skill button with a cooldown. Setting binds the icon and click handler for a skill id and starts
 * a cooldown if time remains; SkillCheck starts one on use. While cooling, the button is disabled
 * and dimmed, and Update shows the remaining seconds. When less than a second is left, it
 * re-enables.
 */
using UnityEngine;

public class UISkillButton : MonoBehaviour
{
    #region Field
    public UIButton button;
    public UISprite icon;
    public UILabel timer;
    
    public float currentTiem { get; private set; }

    /// <summary>
    /// Holds the Time.time at which the current cooldown ends.
    /// </summary>
    private float startTime;
    private bool timerTrigger;
    #endregion

    #region Unity
    private void Update()
    {
        if (timerTrigger)
        {
            // Ends a second early: remain 5 set at time 10 gives an end of 15, the label counts
            // down until 14, and past 14 the button enables.
            if (startTime - 1f >= Time.time)
            {
                currentTiem = startTime - Time.time;
                timer.text = CustomMathf.GetCountString(currentTiem);
            }
            else
                Enable();
        }
    }
    #endregion

    #region PublicMethod
    public void Setting(string skillid, float remain)
    {
        // Ids other than these two leave the icon and click binding as they were.
        switch (skillid)
        {
            case "OVP":
                icon.spriteName = "UI_SKILL_13";
                EventDelegate clickSkill1 = new EventDelegate(IngameUIMgr.Instance, "ClickSkill1");
                EventDelegate.Set(button.onClick, clickSkill1);
                break;

            case "nOC":
                icon.spriteName = "UI_SKILL_14";
                EventDelegate clickSkill2 = new EventDelegate(IngameUIMgr.Instance, "ClickSkill2");
                EventDelegate.Set(button.onClick, clickSkill2);
                break;
        }

        // Any non-zero remain disables first. For example, 0.5 is under a second, so the next
        // Update enables the button again.
        if (remain == 0.0f)
        {
            Enable();
        }
        else
        {
            Disable();
            startTime = Time.time + remain;
        }
    }

    private void Enable()
    {
        timer.enabled = false;
        button.enabled = true;
        timerTrigger = false;
        icon.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        currentTiem = 0.0f;
    }

    private void Disable()
    {
        timer.enabled = true;
        button.enabled = false;
        timerTrigger = true;
        icon.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
    }

    public bool SkillCheck(float count)
    {
        // Starts a cooldown only when none is running; during one it returns false and changes
        // nothing.
        if (!timerTrigger)
        {
            startTime = Time.time + count;
            Disable();
            return true;
        }

        return false;
    }
    #endregion
}
