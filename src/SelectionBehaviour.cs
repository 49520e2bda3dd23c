/*
 * Drives the level side panel on the map. SetData stores the chosen index in PlayerPrefs, fills in
 * the title and description, rewires the start button to load that level's scene, and shows the
 * saved medal. Escape hides the panel and raises hidingPanel for 0.3 seconds, which MapPause reads
 * before handling the same key.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SelectionBehaviour : MonoBehaviour
{
    [SerializeField]
    private GameObject sidePanel;
    [SerializeField]
    private TextMeshProUGUI title;
    [SerializeField]
    private TextMeshProUGUI description;
    [SerializeField]
    private Button start;
    [SerializeField]
    private Image medal;
    [SerializeField]
    private Sprite none;
    [SerializeField]
    private Sprite bronze;
    [SerializeField]
    private Sprite silver;
    [SerializeField]
    private Sprite gold;
    [HideInInspector]
    public bool hidingPanel = false;

    public static SelectionBehaviour instance;

    private void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && sidePanel.activeSelf)
        {
            // Set before the panel hides and cleared by HidePanel after 0.3 seconds.
            hidingPanel = true;
            sidePanel.SetActive(false);
            StartCoroutine(HidePanel());
        }
    }

    public void SetData(string _title, string _description, string _level, int _index)
    {
        // The index is stored as soon as the level is selected, before the player presses start.
        PlayerPrefs.SetInt("level", _index);
        sidePanel.SetActive(true);
        title.text = _title;
        description.text = _description;
        // Old listeners are cleared first, so the button starts only this level rather than
        // stacking listeners from earlier selections.
        start.onClick.RemoveAllListeners();
        start.onClick.AddListener(delegate
        {
            // The delegate captures _level, so each selection binds its own scene name.
            StartLevel(_level);
        });
        // Expects a saved record for _index. The default case leaves the medal sprite unchanged.
        switch (SaveLoadSystem.instance.Load(_index).medal)
        {
            default:
                {
                    break;
                }
            case Medals.None:
                {
                    medal.sprite = none;
                    break;
                }
            case Medals.Bronze:
                {
                    medal.sprite = bronze;
                    break;
                }
            case Medals.Silver:
                {
                    medal.sprite = silver;
                    break;
                }
            case Medals.Gold:
                {
                    medal.sprite = gold;
                    break;
                }
        }
    }

    public void StartLevel(string level)
    {
        SceneManager.LoadSceneAsync(level);
    }

    IEnumerator HidePanel()
    {
        yield return new WaitForSeconds(0.3f);
        hidingPanel = false;
    }
}
