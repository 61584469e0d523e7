/*
 * Typed wrappers over Unity PlayerPrefs under fixed keys for user info, sound options, booster
 * level and a review prompt. Every setter calls Save immediately. The review key holds either a
 * yyyyMMdd date from csTimeUtil.NowYMD or the "99999999" value meaning a review was written.
 */
using UnityEngine;


public class csPlayerPrefs : MonoBehaviour
{
    private static string USER_INFO     = "USER_INFO";
    
    private static string KEY_BGM       = "KEY_BGM";
    private static string KEY_EFFECT    = "KEY_EFFECT";
    private static string KEY_REVIEW    = "KEY_REVIEW";
    private static string KEY_BOOSTER   = "KEY_BOOSTER";

    public static void SkipReview() {
        SetDataStr(KEY_REVIEW, csTimeUtil.NowYMD());
    }

    public static void WriteReview() {
        // IsShowReview treats this value as permanent, so the prompt is never shown again.
        SetDataStr(KEY_REVIEW, "99999999");
    }

    public static bool IsShowReview() {
        // The "00000000" default never equals today, so the prompt shows when nothing is stored.
        string ymd = GetDataStr(KEY_REVIEW, "00000000");
        if(ymd == "99999999") return false;
        // A skip suppresses the prompt only for the rest of the same local day.
        if(ymd == csTimeUtil.NowYMD()) return false;
        return true;
    }

    public static void ClearAllData() {
        // This deletes every PlayerPrefs key in the app, not only those listed here.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }

    public static void SetUserInfo(string data) {
        SetDataStr(USER_INFO, data);
    }

    public static string GetUserInfo() {
        return GetDataStr(USER_INFO, string.Empty);
    }

    public static bool GetOptionBgm() {
        return GetDataBool(KEY_BGM, true);
    }

    public static void SetOptionBgm(bool isOn) {
        SetDataBool(KEY_BGM, isOn);
    }

    public static bool GetOptionEffect() {
        return GetDataBool(KEY_EFFECT, true);
    }

    public static void SetOptionEffect(bool isOn) {
        SetDataBool(KEY_EFFECT, isOn);
    }

    public static int GetOptionBooster() {
        int level = GetDataInt(KEY_BOOSTER, 0);
        // Stored levels above 3 read back as 0. Negative values are returned unchanged.
        if(level > 3) return 0;
        return level;
    }

    public static void SetOptionBooster(int level) {
        SetDataInt(KEY_BOOSTER, level);
    }





    
    public static void SetDataStr(string key, string str) {
        PlayerPrefs.SetString(key, str);
        PlayerPrefs.Save();
    }
    
    public static string GetDataStr(string key, string defValue) {
        return PlayerPrefs.GetString(key, defValue);
    }
    
    public static void SetDataBool(string key, bool data) {
        PlayerPrefs.SetInt(key, data?1:0);
        PlayerPrefs.Save();
    }
    
    public static bool GetDataBool(string key, bool defValue) {
        int val = PlayerPrefs.GetInt(key, (defValue == true) ? 1 : 0);
        // Only a stored 1 reads as true; any other integer reads as false.
        return (val == 1) ? true : false;
    }

    public static void SetDataInt(string key, int data) {
        PlayerPrefs.SetInt(key, data);
        PlayerPrefs.Save();
    }
    
    public static int GetDataInt(string key, int defValue) {
        return PlayerPrefs.GetInt(key, defValue);
    }
}
