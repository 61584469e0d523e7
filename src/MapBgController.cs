/*
 * Shows one map background tile: Refresh picks its sprite from the tile index, turns it grayscale
 * in two play modes, moves it to its slot and hides it when the index is negative.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapBgController : GameDefine {

	public Image	textureBg				= null;

	private RectTransform contentRectTransform	= null;

	private int		mapBgIdx				= 0;

	void Awake()
	{
		contentRectTransform = this.GetComponent<RectTransform> ();
		// -99 is below any index the map scroll asks for, so this tile counts as free for reuse.
		MapBgIdx = -99;
	}

	public int MapBgIdx
	{
		get
		{
			return mapBgIdx;
		}
		set
		{
			mapBgIdx = value;
		}
	}

	public void Refresh(int idx)
	{
		int team = idx / STAGE_BG_CNT;
		int stage = idx % STAGE_BG_CNT;
		// The block number wraps through 11 entries of gameBgIdx.
		team = gameBgIdx [team % 11] + 1;
		string name = string.Format("_Textures/Map/m_{0:D}_{1:D}", team, stage);

		textureBg.sprite = Resources.Load (name, typeof(Sprite)) as Sprite;

		if (GameDataManager.Instance.GamePlayMode == GamePlayMode.StroyCaveMode || GameDataManager.Instance.GamePlayMode == GamePlayMode.TestLocalGrayMode)
		{
			textureBg.material = Resources.Load ("Materials/UI-Grayscale", typeof(Material)) as Material;
		}
		else
		{
			textureBg.material = null;
		}

		contentRectTransform.anchoredPosition = new Vector2 (0, idx * MAP_BG_HEIGHT);
		MapBgIdx = idx;

		if (idx < 0)
		{
			this.gameObject.SetActive (false);
		}
		else
		{
			this.gameObject.SetActive (true);
		}
	}
}
