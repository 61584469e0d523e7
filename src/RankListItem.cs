using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// One row of a stage's ranking, read from GameDataManager's rank data by RankIdx. The row after
/// the returned ranks is the player's own.
/// </summary>
public class RankListItem : MonoBehaviour
{
	public Text textRank;
	public Text textNick;
	public Text textScore;

	private int rankIdx;
	public int RankIdx { get { return rankIdx; } set { rankIdx = value; } }

	void Start()
	{
		SearchStageRankData rankData = GameDataManager.Instance.GetRnkData();
		Dictionary<string, object> rank = RankIdx < rankData.ranks.Length ? rankData.ranks[RankIdx] : rankData.me;
		textRank.text = string.Format("{0}", rank["rnk"]);
		textNick.text = string.Format("{0}", rank["nick"]);
		textScore.text = string.Format("{0}", rank["scr"]);
	}
}
