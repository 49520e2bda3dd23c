/*
 * Handles the main menu. Continuing loads the Map scene. A new game resets the stored camera spot
 * and the selected level, writes a blank save with the chosen easy mode, and loads the Beginning
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Menu : MonoBehaviour
{
	[Header("Menu Displays")]
	[SerializeField]
	private GameObject confirmNewGame;
	[SerializeField]
	private Toggle easyModeToggle;

	public void NewGameSelected()
	{
		confirmNewGame.GetComponent<UiAnimator>().SetActive(true);
	}

	public void StartGame(bool newGame)
	{
		if (newGame == false)
		{
			SceneManager.LoadSceneAsync("Map");
		}
		else
		{
			// The same default position that MapCameraBehaviour uses when nothing is stored.
			PlayerPrefs.SetString("cameraPosition", "-5,-10,-10");
			PlayerPrefs.SetInt("level", 0);
			SaveLoadSystem.instance.SaveBlank();
			SaveLoadSystem.instance.SetEasyMode(easyModeToggle.isOn);
			SceneManager.LoadSceneAsync("Beginning");
		}
	}

	public void Quit()
	{
		Application.Quit();
	}
}
