/*
 * Loads map description text and map byte data, by index or by id, from bundled Resources assets
 * first and, when none is found, from files in a platform-dependent save folder. It also writes
 * cached text and bytes back to that folder. Callers fill cacheMapInfo or cacheMapData and then
 * call the matching save method. Each save builds its path with the same helper as the fallback
 * load, so a saved file is found by a later load. One shared instance is reached through Instance
 * and kept across scene loads.
 */
using UnityEngine;
using System.IO;

public class MapDataManager : MonoBehaviour
{
	/// <summary>
	/// Backing field for Instance, filled on first access.
	/// </summary>
	private static MapDataManager _instance = null;

	/// <summary>
	/// Text written by SaveMapInfoData, so it must be set before that call.
	/// </summary>
	public string cacheMapInfo = null;
	/// <summary>
	/// Bytes written by SaveMapData; a null value there throws when its Length is read.
	/// </summary>
	public byte[] cacheMapData = null;

	// ---------------------------------------------------------------------
	// Global Function 함수
	// ---------------------------------------------------------------------
	static public MapDataManager Instance
	{
		get
		{
			// Reuses an instance already in the scene and creates a new GameObject with the
			// component only when none is found.
			if (null == _instance)
			{
				_instance = FindObjectOfType(typeof(MapDataManager)) as MapDataManager;
				if (null == _instance)
				{
					GameObject go = new GameObject("MapDataManager", typeof(MapDataManager));
					_instance = go.GetComponent<MapDataManager>();
				}
			}
			return _instance;
		}
	}

	void Awake()
	{
		// Keeps this object, and so the cached data, when scenes change.
		DontDestroyOnLoad(this.gameObject);
	}

	// ---------------------------------------------------------------------
	// MapInfo File Read Function 함수
	// ---------------------------------------------------------------------
	public string LoadMapInfoData(int idx)
	{
		// Resources paths have no extension; for idx 0 this gives "MapInfo/Map_0001".
		string mapInfoPath = GetMapInfoPathLocal(idx);
		TextAsset ta = Resources.Load(mapInfoPath) as TextAsset;
		if(ta == null)
		{
			mapInfoPath = GetMapInfoPath(idx);
			// The request reads the file in the background, so it is waited on before its text is read.
			WWW www = new WWW("file://" + mapInfoPath);
			// Waits for the request to finish, so the method can return its text synchronously.
			while (!www.isDone) { }
			if(string.IsNullOrEmpty(www.error))
			{
				csDebug.w (">>>>>>>>>>>> Save File Read");
				return www.text;
			}		
		}
		else
		{
			csDebug.w (">>>>>>>>>>>> Local File Read");
			return ta.text;
		}
		// Reached when there is no bundled asset and the file request reported an error, for
		// example when the file was never saved.
		return null;
	}

	// ---------------------------------------------------------------------
	// MapData File Read Function 함수
	// ---------------------------------------------------------------------
	public byte[] LoadMapData(int idx, int subIdx, int maxCnt)
	{
		// When maxCnt is above 1 the part number subIdx is added to the name; the bytes found are
		// returned as they are.
		string mapPath = GetMapPathLocal(idx, subIdx, maxCnt);
		TextAsset ta = Resources.Load(mapPath) as TextAsset;
		if(ta == null)
		{
			mapPath = GetMapPath(idx, subIdx, maxCnt);
			WWW www = new WWW("file://" + mapPath);
			while (!www.isDone) { }
			if(string.IsNullOrEmpty(www.error))
			{
				csDebug.w (">>>>>>>>>>>> Save Map File Read");
				return www.bytes;
			}		
		}
		else
		{
			csDebug.w (">>>>>>>>>>>> Local Map File Read");
			return ta.bytes;
		}
		return null;
	}

	// ---------------------------------------------------------------------
	// MapData File Read Function 함수
	// ---------------------------------------------------------------------
	public byte[] LoadMapIdData(string mapId)
	{
		// Same lookup as LoadMapData, but the name uses the id string itself.
		string mapPath = GetMapPathLocalId(mapId);
		TextAsset ta = Resources.Load(mapPath) as TextAsset;
		if(ta == null)
		{
			mapPath = GetMapPathId(mapId);
			WWW www = new WWW("file://" + mapPath);
			while (!www.isDone) { }
			if(string.IsNullOrEmpty(www.error))
			{
				csDebug.w (">>>>>>>>>>>> Save Map File Read");
				return www.bytes;
			}		
		}
		else
		{
			csDebug.w (">>>>>>>>>>>> Local Map File Read");
			return ta.bytes;
		}
		return null;
	}
	
	// ---------------------------------------------------------------------
	// MapInfo File Save Function 함수
	// ---------------------------------------------------------------------
	public bool SaveMapInfoData(int idx)
	{		
		string path = GetMapInfoPath(idx);
		
		// Because the file is deleted first, the append-mode writer below starts from an empty
		// file.
		if (File.Exists(path))
		{
			File.Delete(path);
		}
		
		if (!File.Exists(path))
		{		
			StreamWriter streamWriter = new StreamWriter(path, true);			
			// WriteLine adds a line terminator after the text.
			streamWriter.WriteLine(cacheMapInfo);			
			streamWriter.Close();	
			
			csDebug.w ("======= SaveMapInfoData");
			
			return true;
		}
		
		return false;
	}

	// ---------------------------------------------------------------------
	// MapData File Save Function 함수
	// ---------------------------------------------------------------------
	public bool SaveMapData(int idx, int subIdx, int maxCnt)
	{		
		byte[] bData = cacheMapData;
		
		string path = GetMapPath(idx, subIdx, maxCnt);
		
		if (File.Exists(path))
		{
			File.Delete(path);
		}
		
		if (!File.Exists(path))
		{		
			FileStream stream = new FileStream(path, FileMode.Create);
			stream.Seek(0, SeekOrigin.Begin);
			stream.Write(bData, 0, bData.Length);	
			stream.Close();	
			return true;
		}
		
		return false;
	}

	private string GetMapInfoPathLocal(int idx)
	{
		// idx is zero-based while the name is one-based and padded to four digits, so idx 9 gives
		// "Map_0010". The saved file is instead named "MapInfo_0010".
		return string.Format("MapInfo/Map_{0:D4}", idx + 1);
	}

	private string GetMapInfoPath(int idx)
	{
		 string _path = string.Empty;
		string _strMapInfo = string.Format("/MapInfo_{0:D4}", idx + 1);	

		// iOS and Android both use persistentDataPath; any other platform uses a ServerMap folder
		// under dataPath.
		if (csApplication.isIOS()){		
			_path = Application.persistentDataPath + _strMapInfo;			
		} 
		else if(csApplication.isAndroid()) {	
			_path = Application.persistentDataPath +_strMapInfo;		
		}
		else {
			_path = Application.dataPath+"/ServerMap"+_strMapInfo;
		}

		csDebug.w ("GetMapInfoPath : " + _path);
		return _path;
	}

	private string GetMapPathLocal(int idx, int subIdx, int maxCnt)
	{
		if(maxCnt > 1)
		{
			// The part number is not padded: idx 2, subIdx 3 and maxCnt 4 give
			// "MapData/Map_0003_3", while maxCnt 1 gives "MapData/Map_0003".
			return string.Format("MapData/Map_{0:D4}_{1:D}", idx + 1, subIdx);
		}
		else
		{			
			return string.Format("MapData/Map_{0:D4}", idx + 1);
		}
	}

	private string GetMapPath(int idx, int subIdx, int maxCnt)
	{
		string _path = string.Empty;
		string _strMap = string.Format("/Map_{0:D4}", idx + 1);
		
		// Same naming as GetMapPathLocal, minus the MapData folder, so saved files match the
		// bundled asset names.
		if(maxCnt > 1)
			_strMap = string.Format("/Map_{0:D4}_{1:D}", idx + 1, subIdx);
		
		if (csApplication.isIOS()){		
			_path = Application.persistentDataPath + _strMap;			
		} 
		else if(csApplication.isAndroid()) {	
			_path = Application.persistentDataPath +_strMap;		
		}
		else {
			_path = Application.dataPath+"/ServerMap"+_strMap;
		}

		csDebug.w ("GetMapPath : " + _path);
		return _path;
	}

	private string GetMapPathLocalId(string mapId)
	{
		return string.Format("MapData/Map_{0}", mapId);
	}
	
	private string GetMapPathId(string mapId)
	{
		string _path = string.Empty;
		// mapId is used verbatim, with no padding or offset.
		string _strMap = string.Format("/Map_{0}", mapId);
		
		if (csApplication.isIOS()){		
			_path = Application.persistentDataPath + _strMap;			
		} 
		else if(csApplication.isAndroid()) {	
			_path = Application.persistentDataPath +_strMap;		
		}
		else {
			_path = Application.dataPath+"/ServerMap"+_strMap;
		}
		
		csDebug.w ("GetMapPath : " + _path);
		return _path;
	}
}
