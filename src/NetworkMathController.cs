/*
 * Scene controller whose Start and Update are overridden empty, skipping base behaviour; its two
 * buttons load the GameTip and TestMenu scenes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using JsonFx.Json;

// 네트워크 Multi game Controller .
public class NetworkMathController : BaseController
{
    protected override void Start()
	{
	}

    protected override void Update()
    {

    }

	public void BtnStartNetGame()
    {
        SceneManager.LoadScene("GameTip");
	}

	public void BtnExit()
	{
		SceneManager.LoadScene("TestMenu");
	}
}
