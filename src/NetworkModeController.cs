/*
 * Controller whose only action is onBackKeyPressed, which loads the TestMenu scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class NetworkModeController : MonoBehaviour {

    void Start() {
       

    }

    void Update() {

    }

    void onBackKeyPressed()
    {
        SceneManager.LoadScene("TestMenu");
    }

}
