/*
 * Downloads a battle map before play: it asks the server for the map's info, then fetches its
 * sub-maps one at a time, saves each through MapDataManager, and loads the GameTip scene once all
 * are saved. RecvSuccess handles both response types and sends the next request itself, so only
 * one request is outstanding and the shared mapSubIdx and mapMaxCnt stay in step.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using JsonFx.Json;
using UnityEngine.SceneManagement;

public class BattleMatchController : BaseController
{
	/// <summary>
	/// One-based number of the next sub-map to fetch and save; RequestMapInfo resets it to 1.
	/// </summary>
	int mapSubIdx;
	/// <summary>
	/// Sub-map count taken from the map info response; it stays 1 until that response arrives.
	/// </summary>
	int mapMaxCnt = 1;

	protected override void Awake()
	{
		base.Awake ();
	}

	protected override void Start ()
	{
		base.Start ();
	}

	public void OnClickMoveMain()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene ("BattleMain");
	}

	public void OnClickMoveStart()
	{
	}

	/// <summary>
	/// Sends the info request in the envelope both requests use: a plain "enc" flag plus "data",
	/// the encrypted JSON of the user id and map number. The map number goes out one-based, so
	/// mapIdx 0 is sent as "1".
	/// </summary>
	private void RequestMapInfo (int mapIdx)
	{
		mapSubIdx = 1;

		csNetworkManager.Instance.ClearParam ();

		var bodyProtocol = new Dictionary<string, object> ();
		bodyProtocol.Add ("enc", 1);            // 암호화 유무

		var bodyData = new Dictionary<string, object> ();
		bodyData.Add ("id", GameDataManager.Instance.UserId);
		bodyData.Add ("map", (mapIdx + 1).ToString ());

		string jsonInner = JsonWriter.Serialize (bodyData);
		csDebug.w ("[" + jsonInner + "]");

		bodyProtocol.Add ("data", csNetworkManager.Instance.Encrypt(jsonInner));

		string jsonBody = JsonWriter.Serialize (bodyProtocol);

		csNetworkManager.Instance.AddParam ("jsonData", jsonBody);
		csNetworkManager.Instance.Request (RequestType._mapinfo, this.gameObject, string.Empty);
	}

	private void RequestMap (int mapIdx, int subIdx)
	{
		csNetworkManager.Instance.ClearParam ();

		var bodyProtocol = new Dictionary<string, object> ();
		bodyProtocol.Add ("enc", 1);            // 암호화 유무

		var bodyData = new Dictionary<string, object> ();
		bodyData.Add ("id", GameDataManager.Instance.UserId);
		bodyData.Add ("map", (mapIdx + 1).ToString ());

		// Zero marks a map with a single part, and then "no" is sent empty rather than "0".
		if (subIdx == 0)
			bodyData.Add ("no", string.Empty);
		else
			bodyData.Add ("no", subIdx.ToString ());

		string jsonInner = JsonWriter.Serialize (bodyData);
		csDebug.w ("[" + jsonInner + "]");

		bodyProtocol.Add ("data", csNetworkManager.Instance.Encrypt(jsonInner));

		string jsonBody = JsonWriter.Serialize (bodyProtocol);

		csNetworkManager.Instance.AddParam ("jsonData", jsonBody);
		csNetworkManager.Instance.RequestMap (this.gameObject, string.Empty);
	}

	public void RecvSuccess (Dictionary<string,object> dic)
	{
		RequestType type = csNetworkManager.Instance.Type;

		if (type == RequestType._mapinfo)
		{
			MapInfoData data = new MapInfoData (dic);

			GameDataManager.Instance.SetMapInfoData (data.Info);

			MapDataManager.Instance.cacheMapInfo = data.Info;

			mapMaxCnt = GameDataManager.Instance.GameMapInfo.MaxGameCnt;

			// Several parts start at mapSubIdx, which RequestMapInfo set to 1. A single part is
			// fetched with 0 but saved below under mapSubIdx 1.
			if (mapMaxCnt > 1) {
				RequestMap (GameDataManager.Instance.MapIdx, mapSubIdx);
			} else {
				RequestMap (GameDataManager.Instance.MapIdx, 0);
			}
		}
		else
		if (type == RequestType._map && MapDataManager.Instance.SaveMapData (GameDataManager.Instance.MapIdx, mapSubIdx, mapMaxCnt) == true)
		{
			// Example with 3 parts: parts 1, 2 and 3 are saved, the counter reaches 4 and passes
			// mapMaxCnt, and the info is saved before the scene change. If SaveMapData returns
			// false, nothing more is requested.
			mapSubIdx++;

			if (mapSubIdx > mapMaxCnt) {
				if (MapDataManager.Instance.SaveMapInfoData (GameDataManager.Instance.MapIdx) == true) {
					UnityEngine.SceneManagement.SceneManager.LoadScene ("GameTip");
				}
			} else {
				RequestMap (GameDataManager.Instance.MapIdx, mapSubIdx);
			}
		}
	}

	public void RecvFail (Dictionary<string,object> dic)
	{
		csDebug.d ("Net Error [" + dic["error"] + "]");

		PopupManager.Instance.HideProgress ();
	}
}
