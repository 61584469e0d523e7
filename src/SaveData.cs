/*
 * A serializable record of a player's progress: currency counts, stage progress, item counts,
 * per-stage scores and stars, cave results and treasures. InitData resets it to starting values,
 * and Show writes the main parts to the debug log.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class SaveData
{
    public string						userId;
    public string						userNick;

    public int							heartCount = 0;
    public int							diaCount = 0;
    public int							goldCount = 0;

	public int							playStage = 0;
	public int							playCaveStage = 0;

	public int							charType = 0;

	public bool							buyFirstPackage = false;
	public int							totalStarCount = 0;

	public int 							item1Cnt = 0;
	public int 							item2Cnt = 0;
	public int 							item3Cnt = 0;
	public int 							item4Cnt = 0;
	public int 							item5Cnt = 0;
	public int 							item6Cnt = 0;
	public int 							item7Cnt = 0;

	public long 						heartUseTime = 0;

	public List<int> 					scores = new List<int>();
    public List<int> 					stars = new List<int>();

	public List<int> 					caveScores = new List<int>();
	public List<int> 					caveStars = new List<int>();
	public List<Treasure>				treasure = new List<Treasure>();

	/// <summary>
	/// Without this call, counts start at zero, strings are null and lists are empty. InitData
	/// grants heartCount 5, diaCount 10, goldCount 1000 and the starting item counts. Lists are
	/// cleared in place, so any other reference to them sees them empty.
	/// </summary>
	public void InitData()
	{
		userId = string.Empty;
		userNick = string.Empty;

		heartCount = 5;
		diaCount = 10;
		goldCount = 1000;

		playStage = 0;
		playCaveStage = 0;

		charType = 0;

		buyFirstPackage = false;
		totalStarCount = 0;

		item1Cnt = 2;
		item2Cnt = 5;
		item3Cnt = 5;
		item4Cnt = 2;
		item5Cnt = 2;
		item6Cnt = 10;
		item7Cnt = 0;

		heartUseTime = 0;

		scores.Clear();
		stars.Clear();
        
		treasure.Clear ();

		caveStars.Clear();
		caveScores.Clear();
	}

	public void AddTreasure(Treasure item)
	{
		treasure.Add (item);
	}

	/// <summary>
	/// Logs the user fields, currency counts, scores, stars and treasures, but not the cave lists
	/// or item counts.
	/// </summary>
	public void Show()
	{
		csDebug.d ("userId : " + userId);
		csDebug.d ("userNick : " + userNick);
		csDebug.d ("heartCount : " + heartCount);
		csDebug.d ("diaCount : " + diaCount);
		csDebug.d ("goldCount : " + goldCount);

		csDebug.d ("####################### Score");

		foreach (int score in scores)
		{
			csDebug.d("score : " + score);
		}

		csDebug.d ("####################### Star");

		foreach (int star in stars)
		{
			csDebug.d("stars : " + star);
		}

		csDebug.d ("####################### Treasure");

		foreach (Treasure item in treasure)
		{
			csDebug.d("treasure : " + item.idx + " / " + item.count + " / " + item.level);
		}
	}
}
