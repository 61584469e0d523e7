/*
 * Plays its effect and starts the poison timer only on the first click; repeat clicks do nothing.
 * The effect is spawned under objPosEffect at the bat's local position, so objPosEffect and
 * poisionMgr must be assigned by code first.
 */
using UnityEngine;

public class BatManager : MonoBehaviour {

    [HideInInspector]public GameObject objPosEffect;
    [HideInInspector]public PoisionManager poisionMgr; 

    bool isClick = false;

    public void OnClickBat() {
        csDebug.d(">>>>>>>>>>> isClick : " + isClick);
        if (isClick) {
            return;
        }
        isClick = true;

        GameObject effect = Instantiate(Resources.Load("_Prefabs/Effect/batMoveOut"), Vector3.zero, Quaternion.identity) as GameObject;
        effect.transform.SetParent(objPosEffect.transform);
        effect.transform.localPosition = this.gameObject.transform.localPosition;
        effect.transform.localScale = Vector3.one;

        poisionMgr.TimerOn = true;
    }
}
