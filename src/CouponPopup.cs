/*
 * Coupon entry popup. A code found in the saved player coupon list grants 20 crystals once,
 * removes that code and saves, while any other code only shows an error popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class CouponPopup : LobbyMono
{
	public LobbyMain lobbyMain;

	public UIInput inputCoupon;

	public override void Close(Stack<LobbyMono> popupMono)
	{
		OnClicClose();
	}

	public void ClickCouponSubmit()
	{
		string couponNum = inputCoupon.value;

		if (GameDataMgr.playerData.couponList.Contains(couponNum))
		{
			OnClicClose();

			int value = 20;
			lobbyMain.Crystal += value;

			LobbyPopup.SetAcceptPopup(string.Format("수정 {0}개가 지급 되었습니다.", value), () =>
			{
				LobbyPopup.Hide();
			});

			GameDataMgr.playerData.couponList.Remove(couponNum);
			GameDataMgr.SaveData();
		}
		else
		{
			LobbyPopup.SetAcceptPopup("존재 하지 않는 쿠폰번호 입니다.\n확인 후 다시 입력해주세요.", () =>
			{
				LobbyPopup.Hide();
			});
		}
	}

	/// <summary>
	/// Uppercasing the input on every change means codes are matched in uppercase, because
	/// List.Contains compares strings case-sensitively.
	/// </summary>
	public void ClickCouponChange()
	{
		inputCoupon.value = inputCoupon.value.ToUpper();
	}

	public void OnClicClose()
	{
		inputCoupon.value = string.Empty;
		lobbyMain.popupMono.Pop();
		gameObject.SetActive(false);
	}
}
