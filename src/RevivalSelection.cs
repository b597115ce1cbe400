/*
 * Drives the revive popup shown in-game. Start fills the localized labels and prices,
 * ShowRevivalSelection refreshes balances, and the click handlers revive the player by ad, gold or
 * crystal, or skip. isRevivalSelection records whether a revive was chosen; Close hides the popup
 * and pops the popup stack, but calls the base Close only when no revive was chosen. When funds
 * fall short, a confirm popup can open the cash shop for that currency on the same stack, and
 * ClickCashShopClocse pops it and refreshes the balances.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RevivalSelection : LobbyMono
{
    /// <summary>
    /// Common
    /// </summary>
    public CashShop cashShop;

    public UIButton btFree;

    public UILabelGroupControl lbTitle;
    public UILabelGroupControl lbCrystal;
    public UILabelGroupControl lbGold;
    public UILabel lbCount;

    /// <summary>
    /// Gold
    /// </summary>
    public UILabel lbGoldHealth;
    public UILabel lbGoldHealthValue;
    public UILabel lbGoldInvincibleCount;
    public UILabel lbGoldInvincibleCountValue;

    /// <summary>
    /// Crystal
    /// </summary>
    public UILabel lbCrystalHealth;
    public UILabel lbCrystalHealthValue;
    public UILabel lbCrystalInvincibleCount;
    public UILabel lbCrystalInvincibleCountValue;
    public UILabel lbCrystalArmoredCount;
    public UILabel lbCrystalArmoredCountValue;

    public UILabel lbCrystalValue;

    /// <summary>
    /// Free
    /// </summary>
    public UILabel lbFreelHealth;
    public UILabel lbFreelHealthValue;
    public UILabel lbFreelInvincibleCount;
    public UILabel lbFreelInvincibleCountValue;
    public UILabel lbFreelArmoredCount;
    public UILabel lbFreelArmoredCountValue;

    public UILabel lbGoldValue;

    public UILabel lbJump;

    /// <summary>
    /// Revive prices, deducted from the player's balance; Start shows them on the price labels.
    /// </summary>
    public int crystal = 5;
    public int gold = 400;

    private bool isRevivalSelection = false;

    void Start()
    {
        cashShop.gameObject.SetActive(false);

        // 광고에 따라 버튼의 활성화 상태 변경
        btFree.isEnabled = AdvertisementMgr.isAvailable;

        lbTitle.text = TableMgr.LocalizeString("6Ozg");

        lbGoldHealth.text = lbFreelHealth.text = lbCrystalHealth.text = TableMgr.LocalizeString("twHJ");
        lbGoldInvincibleCount.text = lbFreelInvincibleCount.text = lbCrystalInvincibleCount.text = TableMgr.LocalizeString("h4rS");
        lbCrystalArmoredCount.text = lbFreelArmoredCount.text = TableMgr.LocalizeString("coE3");

        lbJump.text = TableMgr.LocalizeString("BT5n");

        lbCrystalValue.text = crystal.ToString();
        lbGoldValue.text = gold.ToString();
    }

    void ADResult(bool isPayment)
    {
        // Only a finished ad revives; otherwise the popup stays for another choice.
        if (!isPayment)
        {
            isRevivalSelection = false;
            return;
        }
        // A finished ad revives with argument 2 and closes through the popup stack, so the flag
        // set in ClickFree skips the base Close.
        SingletonMonoBehaviour<PlayerMgr>.Instance.playerCharacter.Revival(2);
        Close(IngameUIMgr.Instance.popupMono);
    }

    public void ShowRevivalSelection()
    {
        lbCrystal.text = GameDataMgr.playerData.crystal.ToString();
        lbGold.text = GameDataMgr.playerData.gold.ToString();

        // Reset on each showing, so a revive chosen after an earlier death does not carry into
        // Close.
        isRevivalSelection = false;
    }

    public override void Close(Stack<LobbyMono> popupMono)
    {
        gameObject.SetActive(false);
        popupMono.Pop();

        // After a revive the base Close is skipped.
        if (!isRevivalSelection)
        {
            base.Close(popupMono);
        }
    }

    public void ClickFree()
    {
        isRevivalSelection = true;

        // Enemy debuffs are cleared as soon as the ad is requested, before its result arrives.
        EnemyMgr.EnemyDebuffClearAll();
        AdvertisementMgr.ShowAD(ADResult);

        GoogleAnalyticsV3.getInstance().LogEvent("인게임 결과", "부활", "광고 부활", GameDataMgr.ingameData.playerInfo.revaivalCount);
    }

    public void ClickGold()
    {
        // Gold is spent only when the balance covers the price; a balance of 400 against a price
        // of 400 revives and leaves 0.
        if (GameDataMgr.playerData.gold >= gold)
        {
            isRevivalSelection = true;

            GameDataMgr.playerData.gold -= gold;

            SingletonMonoBehaviour<PlayerMgr>.Instance.playerCharacter.Revival(0);
            Close(IngameUIMgr.Instance.popupMono);
        }
        else
        {
            // Short of gold, a confirm popup offers the cash shop set to gold, pushed on the popup
            // stack so ClickCashShopClocse can pop it.
            LobbyPopup.SetChoosePopup(
                TableMgr.LocalizeString("OI2A"),
                delegate()
                {
                    cashShop.gameObject.SetActive(true);
                    cashShop.SetShop(GoodsType.Gold);
                    LobbyPopup.Hide();
                    SingletonMonoBehaviour<CubeZWarNative>.Instance.ShowSmartBanner();
                    IngameUIMgr.Instance.popupMono.Push(cashShop);
                },
                delegate()
                {
                    LobbyPopup.Hide();
                });
        }

        // Logged on every click, whether or not the revive was paid.
        GoogleAnalyticsV3.getInstance().LogEvent("인게임 결과", "부활", "골드 부활", GameDataMgr.ingameData.playerInfo.revaivalCount);
    }

    public void ClickCrystal()
    {
        // Same flow as ClickGold, using the crystal balance, the crystal shop and argument 1 for
        // Revival.
        if (GameDataMgr.playerData.crystal >= crystal)
        {
            isRevivalSelection = true;

            GameDataMgr.playerData.crystal -= crystal;

            SingletonMonoBehaviour<PlayerMgr>.Instance.playerCharacter.Revival(1);
            Close(IngameUIMgr.Instance.popupMono);
        }
        else
        {
            LobbyPopup.SetChoosePopup(
                TableMgr.LocalizeString("OI2A"),
                delegate()
                {
                    cashShop.gameObject.SetActive(true);
                    cashShop.SetShop(GoodsType.Crystal);
                    LobbyPopup.Hide();
                    SingletonMonoBehaviour<CubeZWarNative>.Instance.ShowSmartBanner();
                    IngameUIMgr.Instance.popupMono.Push(cashShop);
                },
                delegate()
                {
                    LobbyPopup.Hide();
                });
        }

        GoogleAnalyticsV3.getInstance().LogEvent("인게임 결과", "부활", "크리스탈 부활", GameDataMgr.ingameData.playerInfo.revaivalCount);
    }

    public void ClickJump()
    {
        // Hides the popup without calling Close, so the popup stack is not popped here.
        gameObject.SetActive(false);
        GoogleAnalyticsV3.getInstance().LogEvent("인게임 결과", "부활", "건너뛰기", GameDataMgr.ingameData.playerInfo.revaivalCount);
    }

    public void ClickCashShopClocse()
    {
        // Pops the cash shop pushed by the purchase prompt and shows the balances after any
        // purchase.
        IngameUIMgr.Instance.popupMono.Pop();

        lbCrystal.text = GameDataMgr.playerData.crystal.ToString();
        lbGold.text = GameDataMgr.playerData.gold.ToString();
    }
}
