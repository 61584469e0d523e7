using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The pairs that can be taken now, found again after every move; the hint item shows the first
/// pair (a lone gold card has no partner to show).
/// </summary>
public class GameHintManager : MonoBehaviour
{
	private List<HintData> hints = new List<HintData>();

	public void InitData()
	{
		hints.Clear();
	}

	public void ClearHint()
	{
		hints.Clear();
	}

	public void AddHint(int idx1, int idx2)
	{
		hints.Add(new HintData(idx1, idx2));
	}

	public int GetHintCount()
	{
		return hints.Count;
	}

	public HintData UseHintItem()
	{
		return hints.Find(hint => hint.HintIdx2 >= 0);
	}
}
