/*
 * Shows a closed compensation box that plays an opening animation when clicked, reveals the gold
 * amount with a localized time text, and on close adds the gold to the lobby and records when it
 * was taken. ShowBox resets the views and stores the amount. ClickBox starts the coroutine, which
 * clears buttonEnable until both animations and a one-second pause finish. The back-key Close acts
 * only once the result is showing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Indemnification : LobbyMono {
    public LobbyMain lobbyMain;
    public GameObject goBox;
    public GameObject goResult;
    public GameObject goButton;
    public UISprite spCloseBox;
    public UISprite spOpenBox;
    public UISprite spGoodsIcon;
	public UILabel lbIndemnificationTime;
	public UILabelGroupControl lbValue;
    public Animation anim;
    public ParticleSystem particle;

    private int goldeValue;
    private bool isBackButtonState;
    private bool buttonEnable = true;

    private IEnumerator AnimationProcess( ) {
        goButton.SetActive(false);
        // While false, ClickBox cannot restart the coroutine and ClickClose does nothing.
        buttonEnable = false;
        spCloseBox.enabled = false;
        spOpenBox.enabled = true;

        anim["IndemnificationFadeIn"].speed = 1.0f;
        anim.Play("IndemnificationFadeIn");
        // Polls once per frame until the fade-in finishes before swapping to the result view.
        while (anim.isPlaying) {
            yield return 0;
        }
        spCloseBox.enabled = true;
        spOpenBox.enabled = false;
        goBox.SetActive(false);
        goResult.SetActive(true);
        SetResult();
        NGUITools.PlaySound(ResourceMgr.GetSound("UI_charget"));
        anim.Play("IndemnificationFadeOut");

        while (anim.isPlaying) {
            yield return 0;
        }

        particle.Play();
        // Keeps closing blocked for a second after the particles start.
        yield return new WaitForSeconds(1.0f);
        buttonEnable = true;
    }

	private void SetResult() {
		isBackButtonState = true;
		DateTime currentTime = DateTime.Now;
		// Adding the minutes and then subtracting the same start ticks leaves a span of exactly
		// GetIndemnificationTiem minutes; for example, 90 gives Hours 1 and Minutes 30.
		TimeSpan elapsedSpan = new TimeSpan(currentTime.AddMinutes( GameDataMgr.GetIndemnificationTiem ).Ticks - currentTime.Ticks);
		string t1 = string.Empty, t2;
		// The hour part is left out when Hours is zero, so 45 minutes shows only the minute text.
		if (elapsedSpan.Hours != 0) {
			t1 = string.Format( "{0}{1} ", elapsedSpan.Hours , TableMgr.LocalizeString("h07b"));
		}
		t2 = string.Format("{0}{1}",elapsedSpan.Minutes, TableMgr.LocalizeString("ndQn"));
		lbIndemnificationTime.text = string.Format("{0}\n[ffff00]{1}{2}", TableMgr.LocalizeString("Qzv5"), t1, t2);
		lbValue.text = CustomMathf.StringFormat("+{0}", new object[] { goldeValue });
	}

    public override void Close(Stack<LobbyMono> popupMono) {
        if (isBackButtonState && buttonEnable) {
            ClickClose();
        }
    }

    public void ShowBox(int _goldeValue) {
        buttonEnable = true;
        spCloseBox.enabled = true;
        spOpenBox.enabled = false;
        goResult.SetActive(false);
        goBox.SetActive(true);
        goldeValue = _goldeValue;
        goBox.SetActive(true);
        goButton.SetActive(true);
    }

    public void ClickBox() {
        if (buttonEnable) {
            StartCoroutine(AnimationProcess());
        }
    }

	public void ClickClose() {
		if (buttonEnable) {
            lobbyMain.Gold += goldeValue;
			GameDataMgr.playerData.indemnificationTakeTicks = DateTime.Now.Ticks;
			// The count grows only while the configured time is under 360 minutes.
			if (360 > GameDataMgr.GetIndemnificationTiem) {
				GameDataMgr.playerData.indemnificationCount ++;
			}
            particle.Stop();
            goBox.SetActive(false);
            goResult.SetActive(false);
            lobbyMain.ClickIndemnificationClose();
            isBackButtonState = false;
        }
    }
}
