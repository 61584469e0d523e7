/*
 * Routes HTTP game requests and decodes their replies. csNetworkManager is a persistent singleton.
 * Callers fill request parameters either as key/value pairs or as an '&'-joined string, which
 * ChangeSecurity encrypts into a single DATA entry. Request or RequestMap then records the target
 * object and type and hands the parameters to a csNetRequest component on the same object. Parser
 * unwraps a reply envelope, decrypts it when enc is 1, and forwards the resulting dictionary to
 * the target's RecvSuccess or RecvFail through SendMessage. Encrypt and Decrypt are also used by
 * NetBattleManager. The remaining classes copy fields from parsed reply dictionaries into typed
 * properties, each with a ShowLog dump.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;


/// <summary>
/// Members number from 0 in declaration order; getUrl maps each one to its path.
/// </summary>
public enum RequestType
{
	id = 0,
	_join,
	_nick,
	_lvl,
	_ranks_lvl,
	_mail_count,
	_mail_list,
	_mail,
	_ver,
	_mail_add,
	_use,
	_map,
	_mapinfo,
	_spd_rs,
	_spd_rnk,
	_spd_info,
	_spd_rwd
}


public class csNetworkManager : MonoBehaviour
{
	private static csNetworkManager _instance;
	
	/// <summary>
	/// Overwritten by every request, so replies go to the most recent caller only.
	/// </summary>
	GameObject target;
	
	/// <summary>
	/// Kept with _getParams so Retry and RetryRequest can reissue the last request.
	/// </summary>
	RequestType _type = RequestType.id;
	string _getParams;
	
	private bool _isNetError;

    /// <summary>
    /// getUrl concatenates strGW, then this version prefix, then the per-type path.
    /// </summary>
    string strGWVer = "1/";
    string strGW = "http://game-server.example:7003/";

    string strRequestParam;

	/// <summary>
	/// Passed by reference to csNetRequest, so later Clear or Add calls change what Retry sends.
	/// </summary>
	Dictionary<string, string> dicParams = new Dictionary<string, string>();
	
	public void Awake()
	{
		DontDestroyOnLoad( this.gameObject );
		_instance = this;
	}
	
	public static csNetworkManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType( typeof( csNetworkManager ) ) as csNetworkManager;

				if (_instance == null)
				{
					_instance = new GameObject( "csNetworkManager", typeof( csNetworkManager ) ).GetComponent<csNetworkManager>();
					// Only a manager created here gets csNetRequest added automatically; one found
					// in the scene must already carry it.
					_instance.gameObject.AddComponent<csNetRequest>();
				}
			}

			return _instance;
		}
	}
	
	public void ClearParam()
	{
		dicParams.Clear();
	}
	
	public void AddParam( string key, string val )
	{
		// Dictionary.Add throws on a duplicate key, so ClearParam must run between requests that
		// reuse a key.
		dicParams.Add( key, val );
	}
	
	public void AddParam( string key, int val )
	{
		// The int is sent as its decimal string, e.g. 7 becomes "7".
		dicParams.Add( key, string.Empty + val );
	}

    public void ClearStrParam()
	{
		strRequestParam = string.Empty;
	}

    public void AddStrParam(string key, string val)
    {
        // The key is ignored and values are joined in call order, each followed by '&': adding "x"
        // and then 5 gives "x&5&". A null start acts as empty.
        strRequestParam += val + "&";
    }

    public void AddStrParam(string key, int val)
    {
        strRequestParam += string.Format("{0}", val) + "&";
    }
	
	public string GetParams
	{
		set
		{
			_getParams = value;
		}
		
		get
		{
			return _getParams;
		}
	}

    /// <summary>
    /// Replaces every key/value entry with a single DATA entry. strRequestParam must be non-null,
    /// so ClearStrParam or AddStrParam must run first, because Encrypt's GetBytes throws on null.
    /// </summary>
    public void ChangeSecurity()
    {
		ClearParam();
        string enc = Encrypt(strRequestParam);
        AddParam("DATA", enc);
    }
	
	public void Request( RequestType type, GameObject obj, string getParams = "" )
	{
		// Each new request starts with the error flag cleared.
		_isNetError = false;
		
		target = obj;
		_type = type;
		GetParams = getParams;

        // The csNetRequest component is looked up once and then cached.
        if (request == null)
        {
            request = GetComponent<csNetRequest>();
        }

        request.Request(_type, dicParams);
    }

	public void RequestMap( GameObject obj, string getParams )
	{
		_isNetError = false;
		
		target = obj;
		_type = RequestType._map;
		GetParams = getParams;

        if (request == null)
        {
            request = GetComponent<csNetRequest>();
        }

        request.RequestMap(_type, dicParams);
    }
	
	/// <summary>
	/// Reuses the cached component, so it works only after Request or RequestMap has run.
	/// </summary>
	public void Retry()
	{
        request.Request(_type, dicParams);
    }
	
	public void RecvSuccess( Dictionary<string, object> dic )
	{	
		if( target != null )
		{
			// DontRequireReceiver means a target without a RecvSuccess method raises no error.
			target.SendMessage( "RecvSuccess", dic, SendMessageOptions.DontRequireReceiver );
		}
	}

    public void RecvFail( Dictionary<string, object> dic )
	{	
		if( target != null )
		{
			target.SendMessage( "RecvFail", dic, SendMessageOptions.DontRequireReceiver );
		}
	}
	
	public string getUrl( RequestType type )
	{
		string url = strGW;
        url += strGWVer;

		// A type with no branch yields only the gateway and version prefix.
		if( type == RequestType.id )
		{
			url += "id";
		}
		else if( type == RequestType._join )
		{
			url += "join";
		}
		else if( type == RequestType._nick )
		{
			url += "nick";
		}
		else if( type == RequestType._lvl )
		{
			url += "lvl";
		}
		else if( type == RequestType._ranks_lvl )
		{
			url += "ranks/lvl";
		}
		else if( type == RequestType._mail_count )
		{
			url += "mail/count";
		}
		else if( type == RequestType._mail_list )
		{
			url += "mail/list";
		}
		else if( type == RequestType._mail )
		{
			url += "mail";
		}
		else if( type == RequestType._ver )
		{
			url += "ver";
		}
		else if( type == RequestType._mail_add )
		{
			url += "mail/add";
		}
		else if( type == RequestType._use )
		{
			url += "gem/use";
		}
		else if( type == RequestType._map )
		{
			url += "map";
		}
		else if( type == RequestType._mapinfo )
		{
			url += "mapinfo";
		}
		else if( type == RequestType._spd_rs )
		{
			url += "spd/rs";
		}
		else if( type == RequestType._spd_rnk )
		{
			url += "spd/rnk";
		}
		else if( type == RequestType._spd_info )
		{
			url += "spd/info";
		}
		else if( type == RequestType._spd_rwd )
		{
			url += "spd/rwd";
		}

        csDebug.d("============== url : [" + url + "]");
		return url;
	}
	
	void ClosePopup()
	{	
	}
	
	public void Parser( string msg) 
	{
        csDebug.d("=Parser : " + msg);
		
		BaseParser parser = new BaseParser();		
		Dictionary<string, object> objdata = parser.Parser(msg);
		// Formatting cd and enc to strings makes the compare work whatever numeric type the JSON
		// reader produced.
		string cd = string.Format( "{0}", objdata["cd"] );
		
		if( cd.Equals( "0" ) )
		{							
			string enc = string.Format( "{0}", objdata["enc"] );
			if( enc.Equals( "1" ) )
			{
                string dec = Decrypt((string)objdata["data"]);
				csDebug.d( "######### decData : " + dec );
				Dictionary<string, object> decdata = parser.Parser( dec );
				RecvSuccess( decdata );
			}
			else
			{
				RecvSuccess( (Dictionary<string, object>)objdata["data"] );
			}
		}
		else
		{
			// Any nonzero cd is reported as this fixed dictionary, and the server's own data is
			// dropped.
			Dictionary<string, object> errdata = new Dictionary<string, object>();
			errdata["error"] = "Error";
			
			RecvFail( errdata );
		}
	}
	
	/// <summary>
	/// Uses AES through Rijndael's default 128-bit block size, in CBC mode with PKCS7 padding, and
	/// returns Base64. Key and IV are the same on every call, so equal plaintexts give equal
	/// ciphertexts. A 5-byte input pads to 16 bytes, which gives 24 Base64 characters.
	/// </summary>
	public string Encrypt( string toEncrypt )
	{
		byte[] keyArray = System.Text.Encoding.UTF8.GetBytes( "YOUR_AES_KEY_16B" );
		byte[] ivArray = System.Text.Encoding.UTF8.GetBytes( "YOUR_AES_IV_16BY" );

		byte[] toEncryptArray = System.Text.Encoding.UTF8.GetBytes( toEncrypt );

		RijndaelManaged rDel = new RijndaelManaged();
		rDel.Key = keyArray;
		rDel.Mode = CipherMode.CBC;

		rDel.Padding = PaddingMode.PKCS7;
		rDel.IV = ivArray;

		ICryptoTransform cTransform = rDel.CreateEncryptor();
		byte[] resultArray = cTransform.TransformFinalBlock( toEncryptArray, 0, toEncryptArray.Length );
		string strFormat = Convert.ToBase64String( resultArray, 0, resultArray.Length );
		return strFormat;
	}

	/// <summary>
	/// Reverses Encrypt. Invalid Base64 throws FormatException, and bad padding or a mismatched key
	/// throws CryptographicException.
	/// </summary>
	public string Decrypt( string toDecrypt )
	{
		byte[] keyArray = System.Text.Encoding.UTF8.GetBytes( "YOUR_AES_KEY_16B" );
		byte[] ivArray  = System.Text.Encoding.UTF8.GetBytes( "YOUR_AES_IV_16BY" );

		byte[] toEncryptArray = Convert.FromBase64String( toDecrypt );

		RijndaelManaged rDel = new RijndaelManaged();
		rDel.Key = keyArray;
		rDel.Mode = CipherMode.CBC;

		rDel.Padding = PaddingMode.PKCS7;
		rDel.IV = ivArray;

		ICryptoTransform cTransform = rDel.CreateDecryptor();
		byte[] resultArray = cTransform.TransformFinalBlock( toEncryptArray, 0, toEncryptArray.Length );
		return System.Text.Encoding.UTF8.GetString( resultArray );
	}
	
	public bool IsNetError
	{
		get
		{
			return _isNetError;
		}
		
		set
		{
			_isNetError = value;
		}
    }

    private csNetRequest request;

    /// <summary>
    /// Waits one frame, then reissues the stored type, target and GetParams through Request.
    /// </summary>
    IEnumerator RetryRequest()
    {
        yield return null;
        Request(Type, target, GetParams);    
    }
	
	public RequestType Type
	{
		get
		{
			return _type;
		}
		
		set
		{
			_type = value;
		}
	}
}


public class BaseParser
{
	public BaseParser()
	{
		
	}
	
	public Dictionary<string, object> Parser( string data )
	{
        // Returns the top-level JSON object as a dictionary; nested values keep whatever types
        // JsonFx produces.
        return JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>>(data);
    }
}

public class VersionData
{
	private string iosVer;
	private string androidVer;
	private string stageCount;
	public string mode = string.Empty;
	public string spd = string.Empty;
	
	/// <summary>
	/// ios, android and map are required and throw KeyNotFoundException if absent; mode and spd are
	/// optional and default to empty.
	/// </summary>
	public VersionData( Dictionary<string, object> dic )
	{
		if( dic != null )
		{
			IosVersion = (string)dic["ios"];
			AndroidVersion = (string)dic["android"];
			StageCount = (string)dic["map"];
			
			if( dic.ContainsKey( "mode" ) )
			{
				mode = (string)dic["mode"];
			}
			
			if( dic.ContainsKey( "spd" ) )
			{
				spd = (string)dic["spd"];
			}
		}
	}
	
	public void ShowLog()
	{
		csDebug.d("IosVersion : " + IosVersion);
		csDebug.d("AndroidVersion : " + AndroidVersion);
		csDebug.d("StageCount : " + StageCount);
	}

	public string IosVersion
	{
		get
		{
			return iosVer;
		}

		set
		{
			iosVer = value;
		}
	}
	
	public string AndroidVersion
	{
		get
		{
			return androidVer;
		}

		set
		{
			androidVer = value;
		}
	}
	
	public string StageCount
	{
		get
		{
			return stageCount;
		}

		set
		{
			stageCount = value;
		}
	}
}

public class UpdateNickData
{
	private int up;
	
	public UpdateNickData( Dictionary<string, object> dic )
	{
		if( dic != null )
		{
			// The unboxing cast throws unless "up" arrives as a boxed int.
			Up = (int)dic["up"];
		}
	}
	
	public void ShowLog()
	{
		csDebug.d("Nick : " + Up);
	}

	public int Up
	{
		get
		{
			return up;
		}

		set
		{
			up = value;
		}
	}
}

public class UpdateStageRankData
{
	private string up;
	
	public UpdateStageRankData( Dictionary<string, object> dic )
	{
		if( dic != null )
		{
			// Formats any value type, so a number and a string both become text.
			Up = string.Format( "{0}", dic["up"] );
		}
	}
	
	public void ShowLog()
	{
		csDebug.d("Up : " + Up);
	}

	public string Up
	{
		get
		{
			return up;
		}

		set
		{
			up = value;
		}
	}
}

public class NetMailData
{
	private bool up;

	public NetMailData( Dictionary<string, object> dic )
	{
		if( dic != null )
		{
			// True only when "up" formats exactly as "1": 1 or "1" gives true, while 0 or a
			// boolean true, which formats as "True", gives false.
			Up = string.Format( "{0}", dic["up"] ).Equals( "1" );
		}
	}
	
	public void ShowLog()
	{
		csDebug.d("Up : " + Up);
	}
	
	public bool Up
	{
		get
		{
			return up;
		}

		set
		{
			up = value;
		}
	}	
}

public class NetMailCountData
{
	private int test;

    private int cnt;
	
	public NetMailCountData( Dictionary<string, object> dic )
	{
		if( dic != null )
		{
            Cnt = (int)dic["cnt"];
		}
	}
	
	public void ShowLog()
	{
		csDebug.d("Cnt : " + Cnt);
	}
	
	public int Cnt
	{
		get
		{
			return cnt;
		}

		set
		{
			cnt = value;
		}
	}
	
	public int Test
	{
		get
		{
			return test;
		}

		set
		{
			test = value;
		}
	}
}

public class NetMailListData
{
	public Dictionary<string, object>[] mails;
	
	private int cnt;
	
	public NetMailListData( Dictionary<string, object> dic )
	{
		if( dic != null )
		{
			try
			{
				// A missing key or a value that is not a dictionary array is caught here; Cnt
				// becomes 0 and mails may stay null.
				mails = (Dictionary<string, object>[])dic["mail"];
				
				Cnt = mails.Length;
			}
			catch( Exception te )
			{
				csDebug.d( te.ToString() );
				Cnt = 0;
			}
		}
	}
	
	public void ShowLog()
	{
		csDebug.d("Cnt : " + Cnt);
		
		if( mails != null )
		{
			int len = mails.Length;
			
			csDebug.d("ranks : " + len);
			
			for( int i = 0; i < len; i++ )
			{
				Dictionary<string, object> subDic = mails[i];
				
				csDebug.d( "################## " + i );
				csDebug.d( "seq : " + string.Format("{0}", subDic["seq"] ) );
				csDebug.d( "type : " + string.Format("{0}", subDic["type"] ) );
				csDebug.d( "cnt : " + string.Format("{0}", subDic["cnt"] ) );
				csDebug.d( "exp_time : " + string.Format("{0}", subDic["exp_time"] ) );
			}
		}
	}

	public int Cnt
	{
		get
		{
			return cnt;
		}

		set
		{
			cnt = value;
		}
	}
}

public class NetHalloweenRankData
{
	public Dictionary<string, object> me;
	public Dictionary<string, object>[] ranks;
	
	private int cnt;
	
	public NetHalloweenRankData( Dictionary<string, object> dic )
	{
		if( dic != null )
		{
			try
			{
				// me is assigned before ranks, so me can be set even when the ranks cast fails and
				// Cnt falls back to 0.
				me = (Dictionary<string, object>)dic["me"];
				ranks = (Dictionary<string, object>[])dic["ranks"];
				
				Cnt = ranks.Length;
			}
			catch( Exception te )
			{
				csDebug.d( te.ToString() );
				Cnt = 0;
			}
		}
	}
	
	public void ShowLog()
	{
		csDebug.d("Cnt : " + Cnt);
		
		if( ranks != null )
		{
			int len = ranks.Length;
			
			csDebug.d("ranks : " + len);
					
			for( int i = 0; i < len; i++ )
			{
				Dictionary<string, object> subDic = ranks[i];
				
				csDebug.d( "################## " + i );
				csDebug.d( "rnk : " + string.Format("{0}", subDic["rnk"] ) );
				csDebug.d( "nick : " + string.Format("{0}", subDic["nick"] ) );
				csDebug.d( "scr : " + string.Format("{0}", subDic["scr"] ) );
			}
		}
	}

	public int Cnt
	{
		get
		{
			return cnt;
		}

		set
		{
			cnt = value;
		}
	}

}



public class SearchIdData
{
	private string id;
	
	public SearchIdData( Dictionary<string, object> dic )
	{
		if( dic != null )
		{
			// A non-string "id" throws InvalidCastException.
			Id = (string)dic["id"];
		}
	}
	
	public void ShowLog()
	{
		csDebug.d("Id : " + Id);
	}

	public string Id
	{
		get
		{
			return id;
		}

		set
		{
			id = value;
		}
	}
}

public class SearchNickData
{
	private string nick;
	
	public SearchNickData( Dictionary<string, object> dic )
	{
		if( dic != null )
		{
			Nick = (string)dic["nick"];
		}
	}
	
	public void ShowLog()
	{
		csDebug.d("Nick : " + Nick);
	}

	public string Nick
	{
		get
		{
			return nick;
		}

		set
		{
			nick = value;
		}
	}
}


public class UserStatData
{
	private string nick;
	private string win;
	private string loss;
	private string scr;
	private string lvl;
	private string rnk;
	
	public UserStatData( Dictionary<string, object> dic )
	{
		if( dic != null )
		{
			// All six keys must be present and hold strings, or the constructor throws.
			Nick = (string)dic["nick"];
			Win = (string)dic["win"];
			Loss = (string)dic["loss"];
			Scr = (string)dic["scr"];
			Lvl = (string)dic["lvl"];
			Rnk = (string)dic["rnk"];
		}
	}
	
	public void ShowLog()
	{
		csDebug.d("Nick : " + Nick);
		csDebug.d("Win : " + Win);
		csDebug.d("Loss : " + Loss);
		csDebug.d("Scr : " + Scr);
		csDebug.d("Lvl : " + Lvl);
		csDebug.d("Rnk : " + Rnk);
	}

	public string Nick
	{
		get
		{
			return nick;
		}

		set
		{
			nick = value;
		}
	}
	
	public string Win
	{
		get
		{
			return win;
		}

		set
		{
			win = value;
		}
	}
	
	public string Loss
	{
		get
		{
			return loss;
		}

		set
		{
			loss = value;
		}
	}
	
	public string Scr
	{
		get
		{
			return scr;
		}

		set
		{
			scr = value;
		}
	}
	
	public string Lvl
	{
		get
		{
			return lvl;
		}

		set
		{
			lvl = value;
		}
	}
	
	public string Rnk
	{
		get
		{
			return rnk;
		}

		set
		{
			rnk = value;
		}
	}
}

public class MapInfoData
{
	private string info;
	
	
	public MapInfoData( Dictionary<string, object> dic )
	{
		if( dic != null )
		{
			Info = (string)dic["info"];
		}
	}
	
	public void ShowLog()
	{
		csDebug.d("Info : " + Info);
	}

	public string Info
	{
		get
		{
			return info;
		}

		set
		{
			info = value;
		}
	}
}

public class SearchStageRankData
{
	public Dictionary<string, object> me;
	public Dictionary<string, object>[] ranks;
	
	private int rnk;
	private string scr;
	
	public SearchStageRankData( Dictionary<string, object> dic )
	{
		if( dic != null )
		{
			// me and its rnk and scr fields sit outside the try block, so a missing or mistyped me
			// throws from the constructor. Only ranks is guarded, and it stays null on failure.
			me = (Dictionary<string, object>)dic["me"];
			
			Rnk = (int)me["rnk"];
			Scr = (string)me["scr"];

			try
			{
				ranks = (Dictionary<string, object>[])dic["ranks"];
			}
			catch( Exception te )
			{
				csDebug.d( te.ToString() );
			}
		}
	}
	
	public void ShowLog()
	{
		if( me != null )
		{
			csDebug.d("Rnk : " + Rnk);
			csDebug.d("Scr : " + Scr);
		}
		
		if( ranks != null )
		{
			int len = ranks.Length;
			
			csDebug.d("ranks : " + len);
					
			for( int i = 0; i < len; i++ )
			{
				Dictionary<string, object> subDic = ranks[i];
				
				csDebug.d( "################## " + i );
				csDebug.d( "Rnk : " + string.Format("{0}", subDic["rnk"] ) );
				csDebug.d( "Scr : " + string.Format("{0}", subDic["scr"] ) );
				csDebug.d( "Nick : " + string.Format("{0}", subDic["nick"] ) );
			}
		}
	}

	public int Rnk
	{
		get
		{
			return rnk;
		}

		set
		{
			rnk = value;
		}
	}
	
	public string Scr
	{
		get
		{
			return scr;
		}

		set
		{
			scr = value;
		}
	}
}
