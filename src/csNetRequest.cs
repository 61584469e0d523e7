/*
 * Sends HTTP requests with Unity's WWW to URLs from csNetworkManager.getUrl, and hands each
 * finished response to csNetworkManager.Parser as a JSON string. Request picks POST when
 * parameters exist and GET otherwise. POST and POST_MAP send the jsonData entry as a UTF-8 JSON
 * body. POST_MAP stores the raw response bytes in MapDataManager and sends the parser a short
 * success envelope. Failed requests are wrapped in an envelope with cd 1 and the error text.
 * LoadMyPhoto loads a local photo into savePhoto before it calls POSTMultiPart, which reads it.
 */
using System.Collections;
using JsonFx.Json;
using System.Collections.Generic;
using System;
using UnityEngine;


public class csNetRequest : MonoBehaviour {

    private WWW savePhoto;

    /// <summary>
    /// The WWW is returned at once, still in progress; its result also reaches Parser when the
    /// coroutine finishes.
    /// </summary>
    public WWW GET(RequestType type) {
        WWW www = new WWW(getUrl(type));
        StartCoroutine(WaitForRequest(www));
        return www;
    }

    public WWW POST(RequestType type, Dictionary<string, string> post) {       
       
        // The dictionary must contain jsonData, because the indexer throws KeyNotFoundException
        // without it; other entries are not sent.
        string strJson = post["jsonData"];
        csDebug.w("== strJson : [" + strJson + "]");

        WWWForm form = new WWWForm();
        // Starts from the WWWForm's default headers and overrides Content-Type so the body is sent
        // as JSON.
        Dictionary<string,string> headers = form.headers;
        headers["Content-Type"] = "application/json";
        byte[] pData = System.Text.Encoding.UTF8.GetBytes(strJson.ToCharArray());
        WWW www = new WWW(getUrl(type), pData, headers);   
        
        StartCoroutine(WaitForRequest(www));

        return www;

    }

    public WWW POST_MAP(RequestType type, Dictionary<string, string> post)
    {

        string strJson = post["jsonData"];
        csDebug.w("== strJson : [" + strJson + "]");

        WWWForm form = new WWWForm();
        Dictionary<string, string> headers = form.headers;
        headers["Content-Type"] = "application/json";
        byte[] pData = System.Text.Encoding.UTF8.GetBytes(strJson.ToCharArray());
        WWW www = new WWW(getUrl(type), pData, headers);

        StartCoroutine(WaitForRequestMap(www));

        return www;

    }

    /// <summary>
    /// Sends every entry as a text field. The IMG_FLAG entry also adds a USER_PHOTO file part.
    /// </summary>
    public WWW POSTMultiPart(RequestType type, Dictionary<string, string> post) {

        WWWForm form = new WWWForm();

        foreach (KeyValuePair<string, string> keyValuePair in post) {
            if (keyValuePair.Key.Equals("IMG_FLAG")) {
                form.AddField(keyValuePair.Key, keyValuePair.Value); 
                // The USER_PHOTO part holds the loaded photo when the flag is "Y" and loading
                // reported no error, otherwise a single zero byte. savePhoto must already be
                // assigned, as LoadMyPhoto does.
                if (string.IsNullOrEmpty(savePhoto.error)
                && keyValuePair.Value.Equals("Y"))
                {
                    form.AddBinaryData("USER_PHOTO", savePhoto.bytes, "image.png", "image/png");
                }
                else {
                    form.AddBinaryData("USER_PHOTO", new byte[1], "image.png", "image/png");
                } 
            }
            else
            {
                form.AddField(keyValuePair.Key, keyValuePair.Value);
            }

        }

        // Only in the editor, logs the encoded form body as text.
        if (Application.isEditor) {
            byte[] formData = form.data;          
            csDebug.d("===== WWWWForm : " + System.Text.Encoding.UTF8.GetString(formData));
        }

        WWW www = new WWW(getUrl(type), form);

        StartCoroutine(WaitForRequest(www));

        return www;

    }

    IEnumerator LoadMyPhoto(RequestType type, Dictionary<string, string> post) {
        savePhoto = new WWW("file://" + GetPhotoPath(0));
        // Waits until the local file read completes, so POSTMultiPart sees its bytes or its error.
        yield return savePhoto;
        csDebug.w("====== : file://" + GetPhotoPath(0));
        POSTMultiPart(type, post);
    }

    /// <summary>
    /// iOS and Android use persistentDataPath, and every other platform, the editor included, uses
    /// dataPath; idx 0 gives a file named soldevanpicture_0.png.
    /// </summary>
    private string GetPhotoPath(int idx) {
        string strPath = string.Empty;
        if (csApplication.isIOS()) {
            strPath = Application.persistentDataPath + "/soldevanpicture_" + idx + ".png";
        }
        else if (csApplication.isAndroid()) {
            strPath = Application.persistentDataPath + "/soldevanpicture_" + idx + ".png";
        }
        else {
            strPath = Application.dataPath + "/soldevanpicture_" + idx + ".png";
        }
        return strPath;
    }

    IEnumerator WaitForRequest (WWW www) {
        // On success the response text reaches Parser unchanged. On failure an envelope
        // {"cd":1,"enc":"0","data":{"error":...}} is built, so Parser sees the same shape either
        // way.
        yield return www;

        // check for errors
        if (www == null) {
            csDebug.e("====== WaitForRequest www null");
        }

        else if (www.error == null) {
            string receiveMsg = www.text;
            Parser(receiveMsg);
        }
        else {

            Dictionary<string, object> mJsonNode = new Dictionary<string, object>();
            mJsonNode.Add("cd", 1);
            mJsonNode.Add("enc", "0");

            Dictionary<string, object> mItemNode = new Dictionary<string, object>();
            mItemNode.Add("error", www.error);
            mJsonNode.Add("data", mItemNode);

            string receiveMsg = JsonFx.Json.JsonWriter.Serialize(mJsonNode);

            Parser(receiveMsg);
        }
    }

    IEnumerator WaitForRequestMap(WWW www)
    {
        yield return www;

        // check for errors
        if (www == null)
        {
            csDebug.e("====== WaitForRequest www null");
        }

        else if (www.error == null)
        {

            // On success the envelope carries cd 0 and a literal "dummy" map value. The real bytes
            // are stored in MapDataManager before Parser runs, so the parser can read them from
            // there.
            Dictionary<string, object> mJsonNode = new Dictionary<string, object>();
            mJsonNode.Add("cd", 0);
            mJsonNode.Add("enc", "0");

            MapDataManager.Instance.cacheMapData = www.bytes;

            Dictionary<string, object> mItemNode = new Dictionary<string, object>();
            mItemNode.Add("map", "dummy");
            mJsonNode.Add("data", mItemNode);

            string receiveMsg = JsonFx.Json.JsonWriter.Serialize(mJsonNode);

            Parser(receiveMsg);
        }
        else
        {

            Dictionary<string, object> mJsonNode = new Dictionary<string, object>();
            mJsonNode.Add("cd", 1);
            mJsonNode.Add("enc", "0");

            Dictionary<string, object> mItemNode = new Dictionary<string, object>();
            mItemNode.Add("error", www.error);
            mJsonNode.Add("data", mItemNode);

            string receiveMsg = JsonFx.Json.JsonWriter.Serialize(mJsonNode);

            Parser(receiveMsg);
        }
    }

    private string getUrl(RequestType type) {
        return csNetworkManager.Instance.getUrl(type);
    }
    
    public void Request(RequestType type, Dictionary<String, String> param) {
        
        // A non-empty dictionary goes to POST, which needs jsonData; an empty one sends a GET with
        // no parameters.
        if ( param.Count > 0 ) {
            csDebug.d("Http POST");
            POST(type, param);
        }
        else {
            csDebug.d("");
            GET(type);   
        }
    }

    /// <summary>
    /// Always posts through POST_MAP, whatever the parameter count.
    /// </summary>
    public void RequestMap(RequestType type, Dictionary<string, string> param)
    {
        POST_MAP(type, param);
    }

    public void Parser(string msg) {

        csNetworkManager.Instance.Parser(msg);
    }
}
