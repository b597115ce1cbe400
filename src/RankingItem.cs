using UnityEngine;
using System.Collections.Generic;

// One ranking row: the run's numbers and the sprites of its loadout (an empty name shows nothing).
public class RankingItem : MonoBehaviour
{
	public UILabel lbRank;

	public UILabel lbWave;

	public UILabel lbKill;

	public UILabel lbScore;

	public UISprite spCharacter;

	public UISprite spWeapon;

	public UISprite spPet;

	public UISprite spSkill;

	public UISprite[] spItems;

	private List<RankingItem> rows = new List<RankingItem>();

	public void SetRankingItem(int rank, int wave, int killCount, int score, string characterSkin, string weaponId, string pet, string skill, string item1, string item2, string item3)
	{
		// Rank 0 is the run just finished, which has no place yet.
		lbRank.text = rank > 0 ? rank.ToString() : string.Empty;
		lbWave.text = wave.ToString();
		lbKill.text = killCount.ToString();
		lbScore.text = score.ToString();
		spCharacter.spriteName = characterSkin;
		spWeapon.spriteName = weaponId;
		spPet.spriteName = pet;
		spSkill.spriteName = skill;
		spItems[0].spriteName = item1;
		spItems[1].spriteName = item2;
		spItems[2].spriteName = item3;
	}

	// Lists GameDataMgr.rankingDatas (kept best first) in clones of this row under its parent's UITable;
	// this row is the template and stays hidden.
	public void ShowRanking()
	{
		// Old rows are hidden first, so the table does not lay them out before they are gone.
		for (int i = 0; i < rows.Count; i++)
		{
			rows[i].gameObject.SetActive(false);
			Destroy(rows[i].gameObject);
		}
		rows.Clear();
		for (int i = 0; i < GameDataMgr.rankingDatas.Count; i++)
		{
			GameDataMgr.RankingData data = GameDataMgr.rankingDatas[i];
			RankingItem row = CustomMathf.Instantiate<RankingItem>(gameObject, transform.parent);
			row.gameObject.SetActive(true);
			row.name = (i + 1).ToString("D2");
			row.SetRankingItem(i + 1, data.wave, data.kills, data.score, data.skin, data.weapon, data.pet, data.skill, data.items[0], data.items[1], data.items[2]);
			rows.Add(row);
		}
		gameObject.SetActive(false);
		transform.parent.GetComponent<UITable>().repositionNow = true;
	}
}
