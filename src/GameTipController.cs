/*
 * Picks the game scene from the play mode stored in GameDataManager: Battle, Halloween, or the
 * default Game scene. It starts loading that scene asynchronously as soon as the controller
 * starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using System.Security.Cryptography;

using UnityEngine.SceneManagement;


public class GameTipController : BaseController
{
    protected override void Start() {
        StartCoroutine(MoveGame());
    }

    IEnumerator MoveGame() {
        AsyncOperation async = null;

        if (GameDataManager.Instance.GamePlayMode == GamePlayMode.BattleMode) {
            async = SceneManager.LoadSceneAsync("BattleGame");
        }
        else if (GameDataManager.Instance.GamePlayMode == GamePlayMode.HalloweenMode) {
            async = SceneManager.LoadSceneAsync("HalloweenGame");
        }
        else {
            async = SceneManager.LoadSceneAsync("Game");
        }

        // Waits one frame per pass until the scene load reports that it is done.
        while (!async.isDone) {
            yield return null;
        }
    }

}
