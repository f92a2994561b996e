/*
 * Waits 4.5 seconds after the scene starts, then loads the scene named Intro.
 */
using UnityEngine;

public class PresentsManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Invoke("LoadIntro", 4.5f);
	}

    public void LoadIntro(){
        UnityEngine.SceneManagement.SceneManager.LoadScene("Intro");
    }
}
