/*
 * Builds the scrolling stage map and recycles a fixed pool of icons and background tiles as it
 * scrolls. Awake sizes the view for a 640-wide layout and the content for the reachable stage
 * blocks, capped at MaxGameStage, and creates STAGE_ICON_CNT icons. Each frame checkIcons turns
 * the scroll offset into a tile index; when it changes, icons leaving the range are renumbered,
 * missing tiles are reassigned, and the cloud moves.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class MapMainController : GameDefine 
{
	public RectTransform 	scrollViewRectTransform 	= null;
	public RectTransform 	contentRectTransform 		= null;
	public ScrollRect 		scrollRect					= null;
	public GameObject		Target						= null;

	public GameObject		objIconContainer			= null;

	public GameObject		objCloud					= null;
	public GameObject		objCloudLock				= null;
	public List<MapBgController>	mapBgCtrs				= null;
	public List<MapIconController>	mapIconCtrs				= null;

	private RectTransform 	cloudRectTransform 		= null;
	private Vector3 		prevPosition 			= Vector3.zero;
	private int				mapPosition				= -1;
	private int				scrollAreaY				= 0;

	private int totalMapHeight = 0;
	private int screenHeight = 0;

	void Awake()
	{
		cloudRectTransform = objCloud.GetComponent<RectTransform>();

		// Screen height in units of a 640-wide layout; a 1080×1920 screen gives 1137.
		screenHeight = (int)(((float)Screen.height / (float)Screen.width) * 640);

		int endStage = GameDataManager.Instance.PlayStage / GameDefine.STAGE_ICON_CNT + 1;
		if (endStage > GameDataManager.Instance.MaxGameStage)
		{
			endStage = GameDataManager.Instance.MaxGameStage;
		}

		int totalBgCnt = endStage * GameDefine.STAGE_BG_CNT + 1;

		totalMapHeight = totalBgCnt * BG_IMG_HEIGHT;

		// Largest scroll offset; content y stays between -scrollAreaY and 0.
		scrollAreaY = totalMapHeight - screenHeight;

		// Set ScrollView Size
		Vector2 scrollViewSize = scrollViewRectTransform.sizeDelta;
		scrollViewSize.x = 640;
		scrollViewSize.y = screenHeight;
		scrollViewRectTransform.sizeDelta = scrollViewSize;
		scrollViewRectTransform.anchoredPosition = new Vector2 (0, 0);

		// content의 실제 사이즈를 확대 또는 축소하는 방법이다.
		Vector2 contentSize = contentRectTransform.sizeDelta;
		contentSize.x = 640;
		contentSize.y = totalMapHeight; // 원하는 천체 맵 사이즈 입력
		contentRectTransform.sizeDelta = contentSize;
		contentRectTransform.anchoredPosition = new Vector2 (0, 0);

		for (int i = 0; i < (STAGE_ICON_CNT); i++) 
		{
			GameObject obj = Instantiate (Resources.Load ("Prefabs/Menu/prefabMapIcon"), Vector3.zero, Quaternion.identity) as GameObject;
			obj.transform.SetParent (objIconContainer.transform);
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;

			obj.name 					= string.Format ("Icon_{0:D2}", i + 1);

			MapIconController ctr 		= obj.GetComponentInChildren<MapIconController> ();
			ctr.Parent 					= objIconContainer;
			ctr.Target 					= this.Target;
			ctr.MapIdx 					= i;

			mapIconCtrs.Add (ctr);
		}
	}

	void Update()
	{
		checkIcons ();
	}

	public void ScrollLock(bool isLock)
	{
		scrollRect.enabled = !isLock;
	}

	public void InitMapPosition(int idx)
	{
		// Puts the icon's y at the screen middle, then clamps to the scroll range so the view
		// never passes either end of the content.
		int position = -(getIconPosY(idx) - screenHeight / 2);

		if (position < -scrollAreaY) 
		{
			position = -scrollAreaY;
		} 
		else if (position > 0)
		{
			position = 0;
		}

		// This local shadows the field, which keeps its value, so the checkIcons call below reruns
		// the tile and cloud update whenever the field differs from the new tile index.
		int mapPosition = getStartIconIdx(Mathf.Abs (position) / MAP_BG_HEIGHT);

		contentRectTransform.anchoredPosition = new Vector2 (0, position);

		for (int i = 0; i < mapIconCtrs.Count; i++) 
		{
			MapIconController child = mapIconCtrs [i];
			child.MapIdx = mapPosition + i;
			child.refresh ();
		}

		checkIcons ();
	}

	private void checkIcons()
	{
		Vector3 currPosition = contentRectTransform.anchoredPosition;

		float yPos = Mathf.Abs (currPosition.y);

		// Scroll offset as a tile index; nothing below runs until it changes.
		int pos = (int)(yPos / MAP_BG_HEIGHT);

		if (mapPosition != pos)
		{
			// 앞으로 가야할
			int start_idx = getStartIconIdx (pos);
			int end_idx = start_idx + STAGE_ICON_CNT;


			int plus_idx = 1;
			int minus_idx = 1;

			// minIdx and maxIdx hold the range of icons that stay, so moved icons go right after
			// or before it; when none stays, they fill the new range from its edges.
			int minIdx 	= end_idx;
			int maxIdx 	= start_idx - 1;

			for (int i = 0; i < mapIconCtrs.Count; i++) 
			{
				MapIconController child = mapIconCtrs [i];
				if (child.MapIdx >= start_idx && child.MapIdx < end_idx)
				{
					if (child.MapIdx >= maxIdx)
					{
						maxIdx = child.MapIdx;
					}

					if (child.MapIdx <= minIdx)
					{
						minIdx = child.MapIdx;
					}
				}
			}

			for (int i = 0; i < mapIconCtrs.Count; i++) 
			{
				MapIconController child = mapIconCtrs [i];
				// Icons before the range are numbered on from maxIdx and icons past it down from
				// minIdx. With ten icons holding 5–14 and a range of 10–19, 10–14 stay, maxIdx is
				// 14, and 5–9 become 15–19.
				if (child.MapIdx < start_idx) 
				{
					child.MapIdx = maxIdx + plus_idx;
					child.refresh ();
					plus_idx++;
				} 
				else 
				if (child.MapIdx >= end_idx) 
				{
					child.MapIdx = minIdx - minus_idx;
					child.refresh ();
					minus_idx++;
				}
			}


			// The window runs from one tile before the current one through mapBgCtrs.Count tiles;
			// each index missing from it takes a tile lying outside the window.
			int iconPos = pos - 1;

			for (int i = 0; i < mapBgCtrs.Count; i++) 
			{
				int changeBGIdx = iconPos + i;
				bool isShown = false;
				for (int j = 0; j < mapBgCtrs.Count; j++) 
				{
					if (mapBgCtrs[j].MapBgIdx == changeBGIdx) 
					{
						isShown = true;
						break;
					}
				}

				if (!isShown) 
				{
					for (int j = 0; j < mapBgCtrs.Count; j++) 
					{
						if (mapBgCtrs [j].MapBgIdx < iconPos || mapBgCtrs [j].MapBgIdx >= iconPos + mapBgCtrs.Count) 
						{
							mapBgCtrs [j].Refresh (changeBGIdx);
							break;
						}
					}
				}
			}

			mapPosition = pos;

			// The cloud sits at the start of block cloudArea, moving to the next block once the
			// view is two tiles into the current one; it is locked while that block's first stage
			// is beyond PlayStage.
			int cloudArea = mapPosition / STAGE_BG_CNT;

			if (mapPosition % STAGE_BG_CNT < 2) 
			{
			} 
			else 
			{
				cloudArea += 1;
			}

			if (cloudArea * STAGE_ICON_CNT > GameDataManager.Instance.PlayStage)
			{
				objCloudLock.SetActive (true);
			}
			else
			{
				objCloudLock.SetActive (false);
			}

			int y = 130;

			cloudRectTransform.anchoredPosition = new Vector2 (0, cloudArea * (STAGE_BG_CNT * MAP_BG_HEIGHT) - y);
		}
	}

	private int getStartIconIdx(int idx)
	{
		int ret = 0;

		// Keeps the last icon whose y does not exceed half a tile before tile idx, or 0 if none
		// does; the loop stops at the first icon above that line.
		int standardPos = idx * MAP_BG_HEIGHT - MAP_BG_HEIGHT / 2;

		for (int i = 0; i < GameDataManager.Instance.MAX_ICON_CNT; i++) 
		{
			int pos = getIconPosY (i);

			if (pos > standardPos) 
			{
				break;
			}

			ret = i;
		}

		return ret;
	}

}
