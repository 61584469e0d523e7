/*
 * Runs a WebSocket battle connection as a persistent singleton. NetStart resets the session state
 * and starts a coroutine that connects, then starts a send loop and a receive loop that each poll
 * once per frame while isRun is true. Outgoing commands are built as JSON, encrypted through
 * csNetworkManager, wrapped in an envelope and queued. Incoming envelopes are decrypted when enc
 * is 1 and dispatched by cd. Parser then drives the match handshake: Connect, then ReqMatch, then
 * repeated WaitMatch on a 5-second timer. A socket error in either loop calls NetStop, which ends
 * both loops.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class NetBattleManager : MonoBehaviour
{
	/// <summary>
	/// Set by Awake or created lazily by Instance; holds the one manager the loops and Request
	/// share.
	/// </summary>
	private static NetBattleManager _instance;
	
	static int HEARTWAIT_TIME = 3;
	float heartbeatWaitTime = HEARTWAIT_TIME;
	
	WebSocket webSocket;
	
	string serverUrl = "ws://game-server.example:7004/";

	bool isRun;
	
	/// <summary>
	/// Seconds left before WaitMatch is re-sent; any value at or below zero leaves the timer off,
	/// so -1 means not armed.
	/// </summary>
	float cmd11WaitTime = -1;
	bool isRecvCmd10 = false;
	
	/// <summary>
	/// FIFO of fully serialized envelopes; the send loop sends at most one per frame, so three
	/// queued messages take three frames.
	/// </summary>
	public List<string> sendQueue = new List<string>();
	
	string rid = string.Empty;
	
	public void Awake()
	{
		// Keeps the socket and its running coroutines alive across scene loads.
		DontDestroyOnLoad( this.gameObject );
		_instance = this;
	}
	
	public static NetBattleManager Instance
	{
		get
		{
			if (_instance == null)
			{
				// A manager already in the scene is reused before a new one is created.
				_instance = FindObjectOfType( typeof( NetBattleManager ) ) as NetBattleManager;

				if (_instance == null)
				{
					// Adding the component runs Awake, which also assigns _instance.
					_instance = new GameObject( "NetBattleManager", typeof( NetBattleManager ) ).GetComponent<NetBattleManager>();
				}
			}

			return _instance;
		}
	}
	
	/// <summary>
	/// Values are the numeric "cmd" codes used in both outgoing requests and replies.
	/// </summary>
	public enum BattleType
	{
		Connect = 1,
		ReqMatch = 10,
		WaitMatch = 11,
		StartGame = 12,
		GetCrown = 20,
		UseItem = 21,
		Attack = 22,
		Ping = 99,
		/// <summary>
		/// Ping and Pong share 99, so a received 99 compares equal to both.
		/// </summary>
		Pong = 99,
	}
	
	// socket start
	
	public void NetStart()
	{
        // Reset before every start so a new session sends a fresh Connect with empty rid and no
        // leftover queued messages or armed timer.
        rid = string.Empty;
		isRun = true;
		isRecvCmd10 = false;
		cmd11WaitTime = -1;
		
		sendQueue.Clear();

		StartCoroutine( GeneratorWebSocket() );
	}
	
	void Retry()
	{
	}
	
	public void NetStop()
	{
		// Clearing isRun makes both loops exit at their next check; nulling the socket makes the
		// next NetStart build a new one.
		isRun = false;
		
		if( webSocket != null )
		{
			webSocket.Close();
			webSocket = null;
		}
	}
	
	IEnumerator GeneratorWebSocket()
	{
        Debug.Log("############ GeneratorWebSocket 1");
		// An existing socket is reused; a new one is awaited until its Connect coroutine finishes.
		if (webSocket == null)
		{
			webSocket = new WebSocket( new Uri( serverUrl ) );
            Debug.Log("############ GeneratorWebSocket 2");
            yield return StartCoroutine( webSocket.Connect() );
            Debug.Log("############ GeneratorWebSocket 3");
        }
        Debug.Log("############ Generator a");
        StartCoroutine( SendWebSocket() );
        Debug.Log("############ Generator b");
        StartCoroutine( RecvWebSocket() );
        Debug.Log("############ Generator c");
        // Queued after both loops start; the send loop has already yielded on an empty queue, so
        // Connect goes out on a later frame.
        Request( BattleType.Connect );
	}
	
	
	IEnumerator SendWebSocket()
	{
        Debug.Log("############ SendWebSocket");
        while( isRun )
		{
			if( webSocket != null )
			{
				if( sendQueue.Count > 0 )
				{
                    string msg = sendQueue[0];
                    Debug.Log("############ SendWebSocket [" + msg + "]");
					sendQueue.RemoveAt( 0 );
					
					webSocket.SendString( msg );
				}
				
				// cmd11 wait (timer)
				else if( cmd11WaitTime > 0 )
				{
					cmd11WaitTime -= Time.deltaTime;
					if( cmd11WaitTime <= 0 )
					{
						Request( BattleType.WaitMatch );
					}
				}
				
				// Checked after every send attempt, including frames where nothing was sent.
				if( webSocket.error != null )
				{
					csDebug.d( "Send Error: " + webSocket.error );
					
					NetStop();
					break;
				}
			}
			
			yield return 0;
		}
	}
	
	IEnumerator RecvWebSocket()
	{
        Debug.Log("############ RecvWebSocket");
        while (isRun)
		{
			if( webSocket != null )
			{
                string reply = webSocket.RecvString();
                if (reply != null && reply.Length > 0)
                {
                    BaseParser parser = new BaseParser();
                    Dictionary<string, object> objdata = parser.Parser(reply);
					// cd 9000 goes to ParserServer, cd 0 to Parser, and anything else is only
					// logged; the casts need cd and enc to arrive as ints.
					int cmd = (int)objdata["cd"];
					if( cmd == 9000 )
					{
						// With enc 1, data is a Base64 ciphertext string that must be decrypted
						// and parsed a second time; otherwise it is already a nested object.
						int enc = (int)objdata["enc"];
						if( enc == 1 )
						{
							string dec = csNetworkManager.Instance.Decrypt( (string)objdata["data"] );
							csDebug.d( "######### decData : " + dec );

							Dictionary<string, object> decdata = parser.Parser( dec );

							ParserServer( decdata );
						}
						else
						{
							ParserServer( (Dictionary<string, object>)objdata["data"] );
						}
					}
					else if( cmd == 0 )
					{
						csDebug.d( "Recv [" + reply + "]" );
						
						int enc = (int)objdata["enc"];
						if( enc == 1 )
						{
							string dec = csNetworkManager.Instance.Decrypt( (string)objdata["data"] );

							csDebug.d( "######### decData : " + dec );
							Dictionary<string, object> decdata = parser.Parser( dec );
							Parser( decdata );
						}
						else
						{
							Parser( (Dictionary<string, object>)objdata["data"] );
						}
					}
					else
					{
						csDebug.d( "Recv [" + reply + "]" );
					}
				}
				
				if( webSocket.error != null )
				{
					csDebug.d( "Recv Error: " + webSocket.error );
					
					NetStop();
					break;
				}
			}
			
			yield return 0;
		}
	}
	
	// socket end
	
	void Request( BattleType cmd )
	{
		// Builds an inner JSON with cmd, a time stamp and per-command fields, encrypts it into the
		// outer envelope's "data" with enc 1, and only queues the result.
		Dictionary<string, object> json_enc = new Dictionary<string, object>();
		json_enc.Add( "enc", 1 );

		Dictionary<string, object> json = new Dictionary<string, object>();

		json.Add( "cmd", (int)cmd );
		json.Add( "t", csTimeUtil.GetCurrentTime() );

		if( cmd == BattleType.Connect )
		{
			json.Add( "id", GameDataManager.Instance.UserId );
            // rid is whatever the current session holds; NetStart sets it empty.
            json.Add( "rid", rid );
		}
		else if( cmd == BattleType.ReqMatch )
		{
            // Sent as a four-element array of zeros.
            int[] items = new int[ 4 ];
			{
				json.Add( "nick", GameDataManager.Instance.UserNick );
                json.Add("cid", 1);
                json.Add("clv", 1);
                json.Add( "itm", items );
			}
			
			// ranking fixed 1
			json.Add( "rnk", "1" );
			// score fixed 20
			json.Add( "scr", "20" );
		}
		else if( cmd == BattleType.WaitMatch )
		{
			
		}
		else if( cmd == BattleType.StartGame )
		{
		}
		else if( cmd == BattleType.GetCrown )
		{
		}
		else if( cmd == BattleType.UseItem )
		{
		}

		else if( cmd == BattleType.Attack )
		{
		}
		else if( cmd == BattleType.Ping )
		{
			
		}
		
		string strJson = JsonFx.Json.JsonWriter.Serialize( json );
		
		json_enc.Add( "data", csNetworkManager.Instance.Encrypt( strJson ) );
		

		string str = JsonFx.Json.JsonWriter.Serialize( json_enc );
		sendQueue.Add( str );
	}

	
	void Parser( Dictionary<string, object> data )
	{
		if( data != null )
		{
			// The cast needs an int in "cmd"; codes with no branch are ignored.
			BattleType cmd = (BattleType)data["cmd"];
			
			if( cmd == BattleType.Connect )
			{
                csDebug.d( "" );
				
				// With isRecvCmd10 set, the Connect reply skips ReqMatch and goes straight to
				// WaitMatch.
				if( isRecvCmd10 == true )
				{
					// match
					Request( BattleType.WaitMatch );
				}
				else
				{
					// match request
					Request( BattleType.ReqMatch );
				}
			}

			else if( cmd == BattleType.ReqMatch )
			{
				Request( BattleType.WaitMatch );
			}
			else if( cmd == BattleType.WaitMatch )
			{
				// Arms the countdown the send loop uses to send the next WaitMatch in 5 seconds.
				cmd11WaitTime = 5;
			}
			else if( cmd == BattleType.StartGame )
			{
			}
			else if( cmd == BattleType.GetCrown )
			{
			}
			else if( cmd == BattleType.UseItem )
			{
			}
			else if( cmd == BattleType.Attack )
			{
			}
			else if( cmd == BattleType.Ping )
			{
			}
		}
	}
	
	void ParserServer( Dictionary<string, object> data )
	{
		if( data != null )
		{
			// The cast needs an int in "cmd"; codes other than the four listed fall through.
			int cmd = (int)data["cmd"];
			
			if( cmd == 9110 )
			{
				
			}
			else if( cmd == 9010 )
			{
				
			}
			else if( cmd == 9111 )
			{
				
			}
			else if( cmd == 9011 )
			{
				
			}
		}
	}
}
