/*
 * Gated logging to the Unity console, with every message prefixed by a fixed tag and a level
 * label.
 */
using UnityEngine;

public class csDebug : MonoBehaviour
{
	/// <summary>
	/// A static bool defaults to false, so all three methods drop their messages until this is set
	/// to true.
	/// </summary>
	public static bool IsDebugMode;
	private static string TAG = "MAHJONG_UNITY";
	
	public static void d(string str) {
		if(IsDebugMode == false) return;
		Debug.Log(TAG + " [NORMAL] : " + str);
	}
	
	public static void w(string str) {
		if(IsDebugMode == false) return;
		Debug.LogWarning(TAG + " [WARNING] : " + str);
	}

	public static void e(string str) {
		if(IsDebugMode == false) return;
		Debug.LogError(TAG + " [ERROR] : " + str);
	}
}
