using UnityEngine;

// Gacha popup: ShowBox shows the closed box with its price, ClickOpen pays LobbyMain.GachaGold and
// draws a character skin, ShowResult shows the character obtained. btClose's button calls
// LobbyMain.ClickRandomMachineClose.
public class RandomMachine : LobbyMono
{
	public LobbyMain lobbyMain;

	public GameObject goBox;

	public GameObject goResult;

	public GameObject goNew;

	public UISprite spCharacter;

	public UILabel lbBoxGachaGold;

	public UILabel lbResultGachaGold;

	public void ShowBox()
	{
		goResult.SetActive(false);
		goBox.SetActive(true);
	}

	// Wired to the box's open button and to the result's button that draws again; both show the price.
	public void ClickOpen()
	{
		if (lobbyMain.Gold < lobbyMain.GachaGold)
		{
			return;
		}
		lobbyMain.Gold -= lobbyMain.GachaGold;
		string[] ids = TableMgr.GetShopBuyInfos(BuyType.Character);
		string id = ids[Random.Range(0, ids.Length)];
		// A skin already owned is not refunded; its result just shows without the new mark.
		bool isNew = lobbyMain.itemShop.UnlockCharacter(id);
		ShowResult(id);
		goNew.SetActive(isNew);
		GameDataMgr.SaveData();
	}

	public void ShowResult(string id)
	{
		goBox.SetActive(false);
		goResult.SetActive(true);
		goNew.SetActive(true);
		spCharacter.spriteName = id;
	}
}
