/*
 * Runs one stage of the card board. On Start it creates an empty card object for every cell of
 * every floor, fills them from stored layout bytes, reveals the board and then shows the mission
 * popup. Layouts with several parts are loaded one after another with board moves between them,
 * and moveNextStage loads a later part. Board touches and the item and pause buttons are ignored
 * while missionTouchLock is set, which lasts until startGame finishes, or while the popup manager
 * locks touch.
 */
using UnityEngine;
using JsonFx.Json;
using System.Collections;
using System.Collections.Generic;
using System;

public class GameController : BaseController
{
	public GameBoardManager gameBoardMgr = null;

	bool missionTouchLock = true;

	/// <summary>
	/// Card types of the last loaded layout, indexed by floor, row and column.
	/// </summary>
	public int[,,] mapData = new int[GameDefine.MAP_FLOOR, GameDefine.MAP_HEIGHT, GameDefine.MAP_WIDTH];

	protected override void Start()
	{
		base.Start ();

		missionTouchLock = true;

		gameBoardMgr.LoadSpriteCards ();
		gameBoardMgr.InitScore ();

		StartCoroutine (startGame ());
	}

	protected override void Update()
	{
		base.Update ();

		// On Android the Escape key acts as the pause button, under the same locks.
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyUp (KeyCode.Escape)) {
			BtnPause ();
			return;
		}

		if (PopupManager.Instance.IsTouchLock) {
			return;
		}

		checkTouchEvent ();
	}

	// 스테이지 게임 시작
	IEnumerator startGame()
	{
		// Parts load from the highest number down. With 3 parts it loads 3, moves the board, loads
		// 2, moves again, then loads 1, which stays on the board for play. Halloween mode loads
		// one layout by id, and a single part is loaded with -1.
		missionTouchLock = true;

		makeMapCard ();

		int maxCnt = GameDataManager.Instance.GameMapInfo.MaxGameCnt;

		if (GameDataManager.Instance.GamePlayMode == GamePlayMode.HalloweenMode) {
			
			loadMapDataId (GameDataManager.Instance.MapIds [GameDataManager.Instance.MapIdx]);
		} else {
		
			if (maxCnt > 1) {
				for (int i = 0; i < maxCnt; i++) {
					loadMapData (maxCnt - i);

					if (i < (maxCnt - 1)) {
						gameBoardMgr.CheckTotalCard ();
						gameBoardMgr.InitPreviewData ();
                        
						gameBoardMgr.MoveUp1 ();

						yield return new WaitForSeconds (1f);

						gameBoardMgr.MoveUp2 ();

						yield return new WaitForSeconds (0.5f);
					}
				}
			}
			else {
				loadMapData (-1);
			}
		}

		gameBoardMgr.CheckTotalCard ();
		gameBoardMgr.InitBoardMapData ();

		gameBoardMgr.InitGemData ();
        
		gameBoardMgr.MoveUp1 ();
        
		yield return new WaitForSeconds (0.7f);
        
		GameDataManager.Instance.InitStarScore (GameDataManager.Instance.GameMapInfo.TotalCount);
        
		PopupManager.Instance.ShowMission (this.gameObject, gameBoardMgr.diaCardCnt);

		SoundManager.Instance.PlayBGM (SoundBType.PS_BGM_02, true);

		// Play input opens only here, after the mission popup has been shown.
		missionTouchLock = false;
	}

	// 다음 플로어 가져오기
	public void moveNextStage()
	{
		// The current game count picks the part to load. In Halloween mode it offsets MapIdx and
		// wraps: MapIdx 2, count 2 and 5 parts give id index 3. If loading fails, the board is
		// left as it was.
		int idx = GameDataManager.Instance.GameMapInfo.CurGameCnt;

		if (GameDataManager.Instance.GamePlayMode == GamePlayMode.HalloweenMode) {

			idx = (GameDataManager.Instance.MapIdx + (idx - 1)) % (GameDataManager.Instance.GameMapInfo.MaxGameCnt);

			if (loadMapDataId (GameDataManager.Instance.MapIds[idx]) == true) {
				
				gameBoardMgr.CheckTotalCard ();
				gameBoardMgr.InitBoardMapData ();
				gameBoardMgr.MoveDown ();
			} 
		} else {

			if (loadMapData (idx) == true) {
				
				gameBoardMgr.CheckTotalCard ();
				gameBoardMgr.InitBoardMapData ();
				gameBoardMgr.MoveDown ();
			} 
		}
	}

	public void BtnItemBomb()
	{
		if (PopupManager.Instance.IsTouchLock || missionTouchLock ) {
			return;
		}

		gameBoardMgr.PressItemBomb ();
	}

	public void BtnItemSort()
	{
		// Unlike the bomb button, sort, gold and wing also wait while gameItem1 is pressed.
		if (PopupManager.Instance.IsTouchLock || gameBoardMgr.gameItem1.ItemPressed || missionTouchLock) {
			return;
		}

		gameBoardMgr.PressItemSort ();
	}

	public void BtnItemGold()
	{
		if (PopupManager.Instance.IsTouchLock || gameBoardMgr.gameItem1.ItemPressed || missionTouchLock) {
			return;
		}

		gameBoardMgr.PressItemGold ();
	}

	public void BtnItemWing()
	{
		if (PopupManager.Instance.IsTouchLock || gameBoardMgr.gameItem1.ItemPressed || missionTouchLock) {
			return;
		}

		gameBoardMgr.PressItemWing ();
	}

	public void BtnPause()
	{
		if (PopupManager.Instance.IsTouchLock || missionTouchLock) {
			return;
		}

		PopupManager.Instance.ShowGamePause ();
	}

	void checkTouchEvent()
	{
		if (missionTouchLock) {
			return;
		}

		int touchCnt = 0;

		// On devices each new touch starts a board touch and TouchEnd is never sent. With a mouse,
		// button down and button up map to TouchBegan and TouchEnd.
		if (csApplication.isAndroid () || csApplication.isIOS ()) {
			touchCnt = Input.touchCount;

			if (touchCnt > 0) {
				for (int i = 0; i < touchCnt; i++) {
					Touch touch = Input.GetTouch (i);

					if (touch.phase == TouchPhase.Began) {
						gameBoardMgr.TouchBegan (touch.position);
					}
				}
			}

		} else {
			if (Input.GetMouseButtonDown (0)) {
				gameBoardMgr.TouchBegan (Input.mousePosition);
			}
            else
            if(Input.GetMouseButtonUp(0))
            {
                gameBoardMgr.TouchEnd(Input.mousePosition);
            }
		}
	}

	/// <summary>
	/// A layout is MAX_MAP_TOTAL_ARRAY_CNT 16-bit values, 3600 bytes, read floor by floor and row
	/// by row with the column changing fastest, in the machine's byte order. The cell at floor 1,
	/// row 0, column 0 starts at byte 720. Null or wrong-length data returns false before anything
	/// changes. In the server test mode subIdx is ignored.
	/// </summary>
	bool loadMapData(int subIdx)
	{
		// The server test menu plays the layout it downloaded.
		byte[] mapBytes = GameDataManager.Instance.GamePlayMode == GamePlayMode.TestServerMode ? GameDataManager.Instance.NetMapData : MapDataManager.Instance.LoadMapData (GameDataManager.Instance.MapIdx, subIdx, GameDataManager.Instance.GameMapInfo.MaxGameCnt);

		if (mapBytes != null) 
		{
			int idx = 0;

			if (mapBytes.Length == (GameDefine.MAX_MAP_TOTAL_ARRAY_CNT * 2)) 
			{
				for(int layer = 0; layer < GameDefine.MAP_FLOOR; layer++)
				{
					for (int height = 0; height < GameDefine.MAP_HEIGHT; height++) 
					{
						for(int width = 0; width < GameDefine.MAP_WIDTH; width++)
						{
							int cardType = System.BitConverter.ToInt16(mapBytes, idx * 2);

							this.mapData[layer, height, width] = cardType;

							gameBoardMgr.ChangeCard(width, height, layer, cardType);

                            idx++;
						}
					}
				}
			}
			else
			{
				csDebug.e ("mapdata size error");
				return false;
			}
		}
		else 
		{
			csDebug.e ("mapdata null");
			return false;
		}

		return true;
	}

	bool loadMapDataId(string mapId)
	{
		// Decodes the same layout format as loadMapData, but looks the bytes up by map id.
		byte[] mapBytes = MapDataManager.Instance.LoadMapIdData (mapId);

		if (mapBytes != null) 
		{
			int idx = 0;

			if (mapBytes.Length == (GameDefine.MAX_MAP_TOTAL_ARRAY_CNT * 2)) 
			{
				for(int layer = 0; layer < GameDefine.MAP_FLOOR; layer++)
				{
					for (int height = 0; height < GameDefine.MAP_HEIGHT; height++) 
					{
						for(int width = 0; width < GameDefine.MAP_WIDTH; width++)
						{
							int cardType = System.BitConverter.ToInt16(mapBytes, idx * 2);

							this.mapData[layer, height, width] = cardType;

							gameBoardMgr.ChangeCard(width, height, layer, cardType);

							idx++;
						}
					}
				}
			}
			else
			{
				csDebug.e ("mapdata size error");

				return false;
			}
		}
		else 
		{
			csDebug.e ("mapdata null");

			return false;
		}

		return true;
	}

	// 플로어별 카드 위치만 만든다.
	void makeMapCard()
	{
		// Creates one card object for each of the 1800 cells (5 floors of 20 by 18), each with
		// type -1 until a layout is loaded.
		for(int layer = 0; layer < GameDefine.MAP_FLOOR; layer++)
		{
			for (int width = 0; width < GameDefine.MAP_WIDTH; width++) 
			{
				for(int height = 0; height < GameDefine.MAP_HEIGHT; height++)
				{
					GameObject obj = (GameObject)Instantiate (Resources.Load ("Prefabs/prefabCard"), Vector3.zero, Quaternion.identity);

					gameBoardMgr.MakeCard(obj, width, height, layer, -1);
				}
			}
		}
	}
}
