/*
 * Sets up the logo scene: leaves full screen, caps the frame rate at 60, activates
 * GPGSControlManager and applies the saved booster level to Time.timeScale. It then loads
 * HalloweenMain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.SceneManagement;

using UnityEngine.UI;

public class LogoController : BaseController {

    protected override void Start() {
        Screen.fullScreen = false;

        Application.targetFrameRate = 60;

        GPGSControlManager.Instance.Activate();
        StartCoroutine(MoveMainScene());

        // booster
        int boosterLv = csPlayerPrefs.GetOptionBooster();

        // Levels 1 and 2 give 1.2x and 1.5x speed. Level 0 and any other value run at normal
        // speed.
        if (boosterLv == 0)
            Time.timeScale = 1f;
        else if (boosterLv == 1)
            Time.timeScale = 1.2f;
        else if (boosterLv == 2)
            Time.timeScale = 1.5f;
        else
            Time.timeScale = 1f;

    }

    IEnumerator MoveMainScene() {
        // WaitForSeconds uses scaled time, so at level 2 this wait lasts about 1.33 real seconds.
        yield return new WaitForSeconds(2f);

        SceneManager.LoadScene("HalloweenMain");
    }

}
