/*
 * Keeps one persistent manager for sign-in through Unity's Social API. Instance returns a manager
 * already in the scene or creates one, and Awake keeps its object across scene loads. Login starts
 * authentication and sends the result to whatever Target holds when the answer arrives, so a null
 * Target then drops it. IsLogin and UserName read the local user's current state, and UserName is
 * empty while signed out.
 */
using UnityEngine;

/// <summary>
/// Play Games sign-in through Social.localUser. Login answers Target with
/// GPGSLoginResult(bool).
/// </summary>
public class GPGSControlManager : MonoBehaviour
{
	private static GPGSControlManager _instance;

	[HideInInspector] public GameObject Target;

	public static GPGSControlManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(GPGSControlManager)) as GPGSControlManager;
				if (_instance == null)
				{
					_instance = new GameObject("GPGSControlManager", typeof(GPGSControlManager)).GetComponent<GPGSControlManager>();
				}
			}
			return _instance;
		}
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void Activate()
	{
		csDebug.d("GPGS Activate");
	}

	public void Login()
	{
		Social.localUser.Authenticate((bool success) =>
		{
			if (Target != null)
			{
				Target.SendMessage("GPGSLoginResult", success, SendMessageOptions.DontRequireReceiver);
			}
		});
	}

	public bool IsLogin
	{
		get { return Social.localUser.authenticated; }
	}

	public string UserName
	{
		get { return IsLogin ? Social.localUser.userName : string.Empty; }
	}
}
