/*
 * Lets the player choose a map number, then downloads that map's text info and binary data from
 * raw GitHub URLs one after the other, storing both on GameDataManager before showing the
 * game-start popup. Pressing start shows a progress popup and fetches the .txt file. Only if that
 * succeeds is the .bytes file fetched, and either failure shows the error text. The chosen index
 * lives in MapIdx, is shown one-based, and is saved to GameDataManager on start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TestMenuServerController : BaseController {

    public Text textMapIdx;
    public Text textErrorMsg;

    private int _mapIdx;
    /// <summary>
    /// The setter clamps negatives to zero but sets no upper bound, and the label shows the index
    /// plus one, so 0 displays "1".
    /// </summary>
    public int MapIdx {
        get { return _mapIdx; }
        set {
            _mapIdx = value;
            if (value < 0) {
                _mapIdx = 0;
            }

            textMapIdx.text = string.Format("{0}", _mapIdx + 1);
        }
    }

    private string userId = "example-user";

    protected override void Start() {
        base.Start();
        this.textErrorMsg.text = string.Empty;

        // Assigning through the property, rather than the field, also refreshes the label.
        MapIdx = GameDataManager.Instance.MapIdx;
    }

    protected override void Update() {
        base.Update();
    }

    private void GetInfoData() {
        // D4 pads the one-based number to four digits, so MapIdx 6 requests Map_0007.txt.
        string url = string.Format("https://raw.githubusercontent.com/{0}/m/master/Map_{1:D4}.txt", userId, MapIdx + 1);
        csDebug.d("url : " + url);
        WWW www = new WWW(url);
        StartCoroutine(RequestMapInfo(www));
    }

    private void GetMapData() {
        string url = string.Format("https://raw.githubusercontent.com/{0}/m/master/Map_{1:D4}.bytes", userId, MapIdx + 1);
        csDebug.d("url : " + url);
        WWW www = new WWW(url);
        StartCoroutine(RequestMapData(www));
    }

    public void BtnStartGame() {
        GameDataManager.Instance.GamePlayMode = GamePlayMode.TestServerMode;
        this.textErrorMsg.text = string.Empty;
        PopupManager.Instance.ShowProgress();
        // This is stored before any download, so it keeps the value even if the requests fail.
        GameDataManager.Instance.MapIdx = MapIdx;
        GetInfoData();
    }

    public void OnChangeValuePopupList() {
    }

    private IEnumerator RequestMapInfo(WWW www) {
        yield return www;
        if (www.error == null) {

            int l = www.bytes.Length;
            GameDataManager.Instance.SetMapInfoData(www.text);
            // The binary request starts only after the info text has been stored.
            GetMapData();
        }
        else {
            PopupManager.Instance.HideProgress();
            this.textErrorMsg.text = www.error;
            this.textErrorMsg.SetNativeSize();
            csDebug.d("error : " + www.error);
        }
    }

    private IEnumerator RequestMapData(WWW www) {
        yield return www;
        // Progress is hidden before the error check, so both outcomes clear it.
        PopupManager.Instance.HideProgress();
        if (www.error == null) {
            int l = www.bytes.Length;
            csDebug.d(string.Format("======= recv Len : {0}", l));
            GameDataManager.Instance.NetMapData = www.bytes;
            PopupManager.Instance.ShowGameStart();
        } else {
            csDebug.d("error : " + www.error);
            this.textErrorMsg.text = www.error;
            this.textErrorMsg.SetNativeSize();
        }
    }

    public void BtnBack() {
        SceneManager.LoadScene("Main");
    }

    public void BtnDestroy() {
        Application.Quit();
    }

    #region VALUE_UP_DOWN

    public void BtnUp_100() {
        MapIdx += 100;
    }

    public void BtnUp_10() {
        MapIdx += 10;
    }

    public void BtnUp_1() {
        MapIdx += 1;
    }


    public void BtnDown_100() {
        // From 42, this gives -58, which the setter clamps to 0.
        MapIdx -= 100;
    }

    public void BtnDown_10() {
        MapIdx -= 10;
    }

    public void BtnDown_1() {
        MapIdx -= 1;
    }



    #endregion
}
