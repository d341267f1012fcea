using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class OpenSceneAfterTime : MonoBehaviour {

    // Needed when loading the next scene which is Poker - Before: Splash
    public string sceneToLoad;

    // Calculate how long before we open the next scene
    public float nextSceneAfterSeconds = 3;

    // Use this for initialization
    void Start () {
        StartCoroutine(LoadNextScene());
    }
	
    IEnumerator LoadNextScene()
    {
        // WaitForSeconds uses scaled time, so with Time.timeScale at 0 the next scene never loads.
        yield return new WaitForSeconds(nextSceneAfterSeconds);
        SceneManager.LoadScene ( sceneToLoad );
    }

}
