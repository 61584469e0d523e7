/*
 * Drives one reusable stage icon on the scrolling map. MapIdx sets the stage index and its label,
 * and refresh shows the icon and stars according to PlayStage. A stage below PlayStage shows its
 * stars, animated through a coroutine for the one just cleared when a new stage opened. The stage
 * equal to PlayStage shows only the icon, and later stages stay hidden.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class MapIconController : GameDefine {
	[HideInInspector] public GameObject	Parent			= null;
	[HideInInspector] public GameObject	Target			= null;

	public Image		imgIcon			= null;
	public GameObject	objStar			= null;
	public List<Image>	stars			= null;
	public List<GameObject>	objStars	= null;
	public Sprite 		imgStarOn		= null;
	public Sprite 		imgStarOff		= null;
	public Text			labMapNum		= null;

	private Transform	MyTransform		= null;
	private int			_mapIdx			= 0;

	void Start () 
	{
		MyTransform	= this.gameObject.transform;

		refresh ();
	}

	public void StartGame() 
	{
		// Taps past the last icon or on stages beyond PlayStage do nothing; DontRequireReceiver
		// tolerates a Target without a StartGame handler.
		if (MapIdx >= GameDataManager.Instance.MAX_ICON_CNT) return;

		if (GameDataManager.Instance.PlayStage >= MapIdx) 
		{
			Target.SendMessage ("StartGame", MapIdx, SendMessageOptions.DontRequireReceiver);
		}
	}

	private IEnumerator ShowStarIcon()
	{
		int starCnt = GameDataManager.Instance.getStar (MapIdx);

		// A negative star count leaves the stars hidden.
		if (starCnt >= 0) 
		{
			objStar.SetActive (true);

			yield return new WaitForSeconds (0.7f);
			
			for (int i = 0; i < stars.Count; i++) 
			{
				// An earned star appears 0.5 s after the previous step, with its sound at 0.3 s;
				// an unearned one takes the same 0.5 s.
				if (starCnt > i) 
				{
					yield return new WaitForSeconds (0.3f);
					SoundManager.Instance.PlayEffect (SoundEType.PS_EFFECT_74);
					yield return new WaitForSeconds (0.1f);
					yield return new WaitForSeconds (0.1f);
					objStars [i].SetActive (true);
				}
				else
				{
					yield return new WaitForSeconds (0.5f);
				}
			}
		}

		yield return null;
	}

	private void InitStarIcon(bool isShow)
	{
		int starCnt = GameDataManager.Instance.getStar (MapIdx);
		if (starCnt >= 0) 
		{
			objStar.SetActive (true);
			for (int i = 0; i < stars.Count; i++)
			{
				if (isShow)
				{
					// Star i is lit when starCnt exceeds i, so a count of 2 lights stars 0 and 1.
					stars[i].sprite = starCnt > i ? imgStarOn : imgStarOff;
				}
				else
				{
					stars[i].sprite = imgStarOff;
				}
				// The overlay stars start hidden; only ShowStarIcon turns them on.
				objStars[i].SetActive(false);
			}
		}
	}

	public void refresh()
	{
		if (!this.gameObject.activeSelf) return;

		// A star animation left from this icon's last index must not run on the new one.
		StopAllCoroutines ();

		if (MapIdx >= 0)
		{
			if (GameDataManager.Instance.MapIdx == MapIdx)
			{
				csDebug.d ("######### map Icon");
			}

			objStar.SetActive (false);

			if (GameDataManager.Instance.PlayStage > MapIdx)
			{
				imgIcon.gameObject.SetActive (true);

				if (GameDataManager.Instance.IsNewStageOpen)
				{
					if (GameDataManager.Instance.PlayStage == MapIdx + 1) 
					{
						InitStarIcon (false);
						StartCoroutine (ShowStarIcon ());	
					} else 
					{
						InitStarIcon (true);
					}
				}
				else
				{
					InitStarIcon (true);
				}
			}
			else if (GameDataManager.Instance.PlayStage == MapIdx)
			{
				imgIcon.gameObject.SetActive (true);
				objStar.SetActive (false);
			}
			else 
			{
				imgIcon.gameObject.SetActive (false);
				objStar.SetActive (false);
			}

			// MyTransform is set in Start, so a refresh before Start leaves the position alone.
			if (MyTransform != null)
			{
				MyTransform.localPosition = new Vector3 (getIconPosX (MapIdx), getIconPosY(MapIdx), 0);
			}
		}
		else
		{
			csDebug.d ("=== Map Icon Refresh : " + MapIdx);
			imgIcon.gameObject.SetActive (false);
			objStar.SetActive (false);
		}
	}

	public int MapIdx
	{
		get
		{
			return _mapIdx;
		}
		set
		{
			_mapIdx 		= value;
			labMapNum.text 	= string.Format ("{0}", (value + 1));
		}
	}

}
