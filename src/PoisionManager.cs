/*
 * Spawns a bat on a timer while the skull is active and play time remains. Update counts
 * generatorTime down, and at zero turns the timer off and runs makeBat. makeBat shows a warning,
 * then an entrance effect at a random spot, then the bat itself. Setting TimerOn back to true
 * destroys the current bat and schedules the next spawn. clear() marks the round as cleared and
 * passes a tap to the bat.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.SceneManagement;
using System.Security.Cryptography;

public class PoisionManager : MonoBehaviour
{
    public GameObject objSkull;
    public GameObject objPosMaker;
    public GameObject objPosEffect;

    bool isSkullOn = false;
    bool gameClear = false;

    BatManager batMgr = null;

    public bool timerOn = true;

    /// <summary>
    /// The first bat comes 6 real seconds after counting starts.
    /// </summary>
    float generatorTime = 6f;        // 몬스터 생성시간

	void Update () {
        if (PopupManager.Instance.IsTouchLock) return; 

        if (!IsSkullOn) return;

        if (GameDataManager.Instance.PlayTime <= 0) return;

		if (TimerOn) {
            // Dividing by timeScale cancels the booster speed-up, so the countdown runs in real
            // seconds. At 1.5x, each frame's scaled delta is divided back down.
            generatorTime -= Time.deltaTime / Time.timeScale;
            
			// The 50 s reset is used only if TimerOn is switched on again with no bat alive. When
			// a bat exists, the setter replaces it with a shorter delay.
			if (generatorTime <= 0) {
                gameClear = false;

                //생성시간 초기화
                generatorTime = 50f;

                //몬스터 중지
                timerOn = false;
                
                //몬스터 출동
                StartCoroutine(makeBat());
			}
		}
	}

	IEnumerator makeBat() {
        //몬스터 예고 알림
        GameObject warning = Instantiate(Resources.Load("_Prefabs/Effect/batGenerator"), Vector3.zero, Quaternion.identity) as GameObject;
        warning.transform.SetParent(objPosMaker.transform);
        warning.transform.localPosition = Vector3.zero;
        warning.transform.localScale = Vector3.one;

        yield return new WaitForSeconds(1.50f);

        //몬스터 등장 효과
        Vector3 makePosition = new Vector3(
            -150 + csRandom.getRandom(300),
            -150 + csRandom.getRandom(300),
            0);

        GameObject moveIn = Instantiate(Resources.Load("_Prefabs/Effect/batMoveIn"), Vector3.zero, Quaternion.identity) as GameObject;
        moveIn.transform.SetParent(objPosEffect.transform);
        moveIn.transform.localPosition = makePosition;
        moveIn.transform.localScale = Vector3.one;

        yield return new WaitForSeconds(1.50f);

        // If clear() ran during the two 1.5 s waits, the bat is never created, although the
        // warning and entrance effects still are.
        if (!gameClear) {
            //몬스터 등장
            GameObject bat = Instantiate(Resources.Load("_Prefabs/Effect/batWait"), Vector3.zero, Quaternion.identity) as GameObject;
            bat.transform.SetParent(objPosEffect.transform);
            bat.transform.localPosition = makePosition;
            bat.transform.localScale = Vector3.one;
            bat.tag = GameDefine.TAG_BAT;

            // The bat gets the effect parent and a reference back to this manager.
            batMgr = bat.GetComponent<BatManager>();
            batMgr.objPosEffect = objPosEffect;
            batMgr.poisionMgr = this;
        }
    }

    public void clear() {

        gameClear = true;
        // Unity's object bool check skips the call when no bat exists or it has been destroyed.
        if (batMgr) batMgr.OnClickBat();
    }

	public bool TimerOn
    {
		get {
			return timerOn;
		}
		set {
			timerOn = value;

			// Only when switching on with a live bat is the bat destroyed and the next spawn set
			// to 5 + getRandom(5) seconds. Switching on with no bat keeps the current countdown.
			if (value) {
				if (batMgr) {
                    generatorTime = 5 + csRandom.getRandom(5);
                
					Destroy(batMgr.gameObject);
					batMgr = null;
				}
			}
		}
	}

    public bool IsSkullOn
    {
        get
        {
            return isSkullOn;
        }
        set
        {
            // Shows or hides the skull and the warning parent together. Update does nothing while
            // this is false.
            isSkullOn = value;
            objSkull.SetActive(value);
            objPosMaker.SetActive(value);
        }
    }
}
