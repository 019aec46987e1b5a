using UnityEngine;
using UnityEngine.SceneManagement;

public class StartGame : MonoBehaviour
{
	public void Start()
	{
		SceneManager.LoadScene("ui_container");
		SceneManager.LoadScene("swamp", LoadSceneMode.Additive);
		// Scenes load in the next frame, so the swamp is made active once it has loaded.
		SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == "swamp") SceneManager.SetActiveScene(scene); };
	}
}
