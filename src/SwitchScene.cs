/*
 * Loads the Outro or Intro scene by name, replacing the current scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class SwitchScene : MonoBehaviour {
	
	public void SwitchOutro() {
		SceneManager.LoadScene ("Outro");
	}

	public void SwitchIntro() {
		SceneManager.LoadScene("Intro");
	}
}
