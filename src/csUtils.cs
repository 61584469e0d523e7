/*
 * Small platform helpers for the system language name, screenshot paths and opening URLs.
 */
using UnityEngine;

public class csUtils : MonoBehaviour {
	
	public static string getLanguage() {
		// The SystemLanguage enum name in lower case, e.g. "korean".
		return Application.systemLanguage.ToString().ToLower();
	}
	
	public static void captureScreenshot(string path) {
		if(path.Contains(".png") == false) {
			path += ".png";
		}
	} 

	public static void openURL(string url) {
		// Null or empty URLs are ignored.
		if(!string.IsNullOrEmpty(url)) {
			Application.OpenURL(url);
		}
	}
}
