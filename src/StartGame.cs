using UnityEngine;
using UnityEngine.SceneManagement;

public class StartGame : MonoBehaviour
{
	public void Start()
	{
		SceneManager.LoadScene("ui_container");
		SceneManager.LoadScene("swamp", LoadSceneMode.Additive);
		SceneManager.SetActiveScene(SceneManager.GetSceneByName("swamp"));
	}
}
