/*
 * Static helpers around Application.platform that report whether the app is running as an iOS or
 * an Android player. The editor matches neither.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class csApplication : MonoBehaviour {
    ///
    /// ==================================================
    /// CustomFunction
    /// ==================================================
    ///
	public static RuntimePlatform platform() {
		return Application.platform;
	}

	public static bool isIOS() {
		return (platform () == RuntimePlatform.IPhonePlayer);
	}

	public static bool isAndroid() {
		return (platform () == RuntimePlatform.Android);
	}
}
