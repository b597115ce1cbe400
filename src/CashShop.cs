/*
 * Builds the gold and crystal shop lists from table data in Awake and handles purchases from them.
 * Clicking a row stores its table data in selectionInfo and the row in selectionItem, and disables
 * its button. Gold purchases go through a confirm popup and then spend crystals; crystal purchases
 * go straight to the native in-app purchase, whose outcome arrives in CashBuyResult. SetShop shows
 * one list at a time, and ClickClose hides both and resets the scroll view.
 */
using UnityEngine;

public class CashShop : LobbyMono 
{
	public GameObject baseItem;

	public LobbyMain lobbyMian;

	public Transform tfGoldList;
	public Transform tfCrystalList;

	public UIScrollView scrollView;

	public UILabelGroupControl lbTitle;

	/// <summary>
	/// Row whose purchase is in progress; ClickBuyAccept and ClickBuyCancel re-enable its button,
	/// so a row must have been clicked before either runs.
	/// </summary>
	CashItem selectionItem;

	struct SelectionInfo
	{
		public GoodsType type;
		public string id;
		public int value;
		public int buyValue;
	}

	/// <summary>
	/// Written on each row click and read later by ClickBuyAccept and CashBuyResult, so a newer
	/// click replaces the pending data.
	/// </summary>
	SelectionInfo selectionInfo;

	void Awake()
	{
		// The table must be loaded before GetCashInfos and GetCashInfo are called below.
		SingletonMonoBehaviour<TableMgr>.Instance.LoadTable();

		foreach( string key in TableMgr.GetCashInfos( GoodsType.Gold ) )
		{
			SetItem( GoodsType.Gold, TableMgr.GetCashInfo( GoodsType.Gold, key ), tfGoldList, "ClickGoldItem" );
		}

		// Lays the rows out once, after all of them have been added.
		tfGoldList.GetComponent<UITable>().Reposition();

		foreach( string key in TableMgr.GetCashInfos( GoodsType.Crystal ) )
		{
			SetItem( GoodsType.Crystal, TableMgr.GetCashInfo( GoodsType.Crystal, key ), tfCrystalList, "ClickCrystalItem" );
		}

		tfCrystalList.GetComponent<UITable>().Reposition();
	}

	void SetItem( GoodsType type, CashInfo info, Transform tf, string callback )
	{
		CashItem ci = CustomMathf.Instantiate<CashItem>( baseItem, tf );
		ci.SetItem( type, info.Id, info.iconName, info.value.ToString(), info.buyValue.ToString() );

		// Lets drags that start on a row scroll the shared scroll view.
		ci.gameObject.AddComponent<UIDragScrollView>().scrollView = scrollView;

		// The callback is looked up by name on this component, and its single parameter is set to
		// the new row, so the click handler receives the CashItem that was clicked.
		EventDelegate ed = new EventDelegate(this, callback);
		EventDelegate.Parameter parameter = new EventDelegate.Parameter();
		parameter.obj = ci;
		parameter.expectedType = typeof(CashItem);
		ed.parameters[0] = parameter;

		EventDelegate.Add (ci.button.onClick, ed);
	}

	// 크리스탈 인앱결제 완료 후 결과
	void CashBuyResult( bool isBuy, string strResult )
	{
		// Hides the loading indicator that ClickBuyAccept showed before starting the purchase.
		UILoading.Hide();

		if( isBuy )
		{
			// Credits the crystal amount stored when the row was clicked and saves locally; a
			// cloud save follows only when the player is signed in.
			GameDataMgr.playerData.crystal += selectionInfo.value;
			GameDataMgr.SaveData();

			NGUITools.PlaySound( ResourceMgr.GetSound( "Ingame_jewel_get" ) );

			LobbyPopup.SetAcceptPopup( TableMgr.LocalizeString( "w4ma" ), ()=>
            {
                LobbyPopup.Hide();
			} );

			if ( Social.localUser.authenticated )
				GameDataMgr.CloudeSaveGame();

			GoogleAnalyticsV3.getInstance().LogTransaction( selectionInfo.id, "크리스탈 상점", selectionInfo.value, 0, 0 );
			GoogleAnalyticsV3.getInstance().LogEvent( "결제", "크리스탈 결제", selectionInfo.id, 1 );
			// The logged value is 0 for a purchase made in the lobby scene and 1 for any other
			// scene.
			GoogleAnalyticsV3.getInstance().LogEvent( "결제", "크리스탈 결제 시점", "로비 : 0, 부활시점 : 1", GameDataMgr.currentLoadLevel == GameDataMgr.Scene.Lobby ? 0 : 1);
			GoogleAnalyticsV3.getInstance().LogEvent( "결제", "구매 후 남은 재화", "크리스탈", GameDataMgr.playerData.crystal );
			GoogleAnalyticsV3.getInstance().LogEvent( "결제", "구매 후 남은 재화", "크리스탈", GameDataMgr.playerData.crystal );
			GoogleAnalyticsV3.getInstance().LogEvent( "결제", "크리스탈 결제 언어", Application.systemLanguage.ToString(), 0 );
		}
		else
		{
			// An empty result string and a non-empty one choose different failure messages.
			if( strResult == string.Empty )
			{
				LobbyPopup.SetAcceptPopup( TableMgr.LocalizeString( "lwOe" ), ()=>
				{
					LobbyPopup.Hide();
				});
			}
			else
			{
				LobbyPopup.SetAcceptPopup( TableMgr.LocalizeString( "dFYN" ), ()=>
				{
					LobbyPopup.Hide();
				});
			}
		}
	}

	/// 상점 타입
	/// GoodsType.Gold 금 상점
	/// GoodsType.Crystal 크리스탈 상점
	public void SetShop( GoodsType type )
	{
		tfGoldList.gameObject.SetActive( false );
		tfCrystalList.gameObject.SetActive( false );

		if( type == GoodsType.Gold )
		{
			lbTitle.text = "GOLD";
			tfGoldList.gameObject.SetActive( true );
		}
		else
		{
			lbTitle.text = "CRYSTAL";
			tfCrystalList.gameObject.SetActive( true );
		}
	}

	void ClickGoldItem(CashItem ci)
	{
		CashInfo info = TableMgr.GetCashInfo( GoodsType.Gold , ci.ID);

		// Only id, value and buyValue are set here; ClickBuyAccept spends crystals for this row as
		// long as type is not GoodsType.Crystal.
		selectionInfo = new SelectionInfo()
		{
			id = info.Id,
			value = info.value,
			buyValue = info.buyValue,
		};

		selectionItem = ci;
		selectionItem.button.isEnabled = false;
		// The choose popup routes to ClickBuyAccept or ClickBuyCancel.
		LobbyPopup.SetChoosePopup( TableMgr.LocalizeString( "LAlR" ), ClickBuyAccept, ClickBuyCancel );
	}

	void ClickCrystalItem(CashItem ci)
	{
		// With no network the purchase is refused before the row is selected, so its button stays
		// enabled.
		if( Application.internetReachability == NetworkReachability.NotReachable )
		{
			LobbyPopup.SetAcceptPopup( TableMgr.LocalizeString( "OUXL" ), ()=>
			                    {
				LobbyPopup.Hide();
			} );
			return;
		}

		CashInfo info = TableMgr.GetCashInfo( GoodsType.Crystal, ci.ID );

		// buyValue is -1 because crystal rows are paid through the store, not with crystals.
		selectionInfo = new SelectionInfo()
		{
			type = GoodsType.Crystal,
			id = info.Id,
			value = info.value,
			buyValue = -1,
		};

		selectionItem = ci;
		selectionItem.button.isEnabled = false;
		// Crystal purchases skip the confirm popup and start at once.
		ClickBuyAccept();
	}

	/// <summary>
	/// Two-step state for the accept button of the not-enough-crystals popup: the first press only
	/// sets it, the second opens the crystal shop and clears it, and cancel clears it.
	/// </summary>
	bool isGaudeCashShop  = false;

	// 구매 동의
	public void ClickBuyAccept()
	{
		LobbyPopup.Hide();

		if( selectionInfo.type == GoodsType.Crystal )
		{
			UILoading.Show();
			//if Crystal item, crystal result
			SingletonMonoBehaviour<CubeZWarNative>.Instance.InAppBuyItem( selectionItem.ID, CashBuyResult );
		}
		else
		{
			// For example, with 50 crystals and buyValue 30, 30 crystals are spent and value gold
			// is added; with 20 crystals the not-enough popup is shown instead.
			if( GameDataMgr.playerData.crystal >= selectionInfo.buyValue )
			{
				//If have enough crystal then buy gold
				GameDataMgr.playerData.crystal -= selectionInfo.buyValue;
				GameDataMgr.playerData.gold += selectionInfo.value;
				GameDataMgr.SaveData();
				
				NGUITools.PlaySound( ResourceMgr.GetSound( "Ingame_gold_get" ) );

				LobbyPopup.SetAcceptPopup( TableMgr.LocalizeString( "w4ma" ), ()=>
                                           {
                                         	LobbyPopup.Hide();
                                           } );

				GoogleAnalyticsV3.getInstance().LogEvent( "결제", "골드 결제", selectionInfo.id, 1 );
				GoogleAnalyticsV3.getInstance().LogEvent( "결제", "구매 후 남은 재화", "골드", GameDataMgr.playerData.gold );
			}
			else
			{
				LobbyPopup.SetChoosePopup( TableMgr.LocalizeString( "OI2A" ),
				                           ()=>
				{
					if( !isGaudeCashShop ) isGaudeCashShop = true;
					else
					{
						LobbyPopup.Hide();
						// Goes through the lobby when one is assigned, otherwise switches this
						// shop to the crystal list.
						if( lobbyMian != null ) lobbyMian.ClickCashCrystal();
						else SetShop( GoodsType.Crystal );
						
						isGaudeCashShop = false;
					}
				},
				()=>
				{
					LobbyPopup.Hide();

					isGaudeCashShop = false;
				} );
			}
		}

		// Runs on every path, so for crystals the button is enabled again while the store purchase
		// is still pending.
		selectionItem.button.isEnabled = true;
	}

	// 구매 취소
	public void ClickBuyCancel()
	{
		// Cancelling leaves selectionInfo as it was; the next click replaces it.
		selectionItem.button.isEnabled = true;
		LobbyPopup.Hide();
	}

	// 상점 닫기
	public void ClickClose()
	{
		// Stops scrolling momentum and resets the scroll position so the next opening starts from
		// a resting list.
		SingletonMonoBehaviour<CubeZWarNative>.Instance.HideBanner();
		
		scrollView.currentMomentum = Vector3.zero;
		scrollView.ResetPosition();

		tfGoldList.gameObject.SetActive( false );
		tfCrystalList.gameObject.SetActive( false );

		gameObject.SetActive( false );
	}
}
