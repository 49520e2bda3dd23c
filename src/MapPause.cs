/*
 * Toggles a pause screen with Escape on the level map, and ignores Escape while SelectionBehaviour
 * reports that its panel is closing. Only the paused flag and the screen change; the time scale is
 * left as it is. Menu loads the Main scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MapPause : MonoBehaviour
{
    [SerializeField]
    private GameObject pauseScreen;
    [HideInInspector]
    public bool paused = false;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !SelectionBehaviour.instance.hidingPanel)
        {
            if (paused)
            {
                Unpause();
            }
            else
            {
                Pause();
            }
        }
    }

    public void Pause()
    {
        paused = true;
        pauseScreen.SetActive(true);
    }

    public void Unpause()
    {
        paused = false;
        pauseScreen.SetActive(false);
    }

    public void Menu()
    {
        SceneManager.LoadSceneAsync("Main");
    }
}
