/*
 * Runs the pause menu and the end-of-level results screen. Escape toggles Pause and Unpause, which
 * set Time.timeScale and the player's freezeMovement flag. Finish, reached from the player's
 * finish trigger, freezes the player and swaps the camera script; for level pref 0 it only shows a
 * plain finished panel, otherwise FinishCount reveals the collectables, the time and the death
 * count in turn. Each of those stages hands points to AddToSlider, and all running AddToSlider
 * coroutines share one running total that drives a medal progress bar.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauseFinishManager : MonoBehaviour
{
    public static PauseFinishManager instance;

    #region Variables

    [SerializeField] private GameObject finishScreen;
    [SerializeField] private GameObject pauseScreen;

    [Space(5)]
    [Header("Times")]
    private float[] passTimesSeconds;


    /// <summary>
    /// Death-count thresholds with the same bronze, silver, gold indexing.
    /// </summary>
    private int[] passDeaths;

    [Header("Finish Screen")]
    [SerializeField] private GameObject finishedScreen;
    [SerializeField] private GameObject displayInfoScreen;
    [SerializeField] private Image[] collectables;
    [SerializeField] private Image timeBack;
    [SerializeField] private TextMeshProUGUI timeText;
    [SerializeField] private Image leftMedal;
    [SerializeField] private Image rightMedal;
    [SerializeField] private Slider slider;
    [SerializeField] private TextMeshProUGUI deathsText;
    [SerializeField] private Image deathsBack;
    [SerializeField] private Image finishScreenMedal;
    [SerializeField] private Button continueButton;

    /// <summary>
    /// Point totals at which the bar reaches each medal: it fills 0–60 toward bronze, then is
    /// rebased to 60–150 toward silver and 150–300 toward gold.
    /// </summary>
    private readonly float bronzeValue = 60;
    private readonly float silverValue = 150;
    private readonly float goldValue = 300;

    /// <summary>
    /// Points per collectable, picked by how many have been found so far rather than by slot, so
    /// the first found gives 20, the second 30 and the third 50, 100 in all.
    /// </summary>
    private readonly float[] increment = new float[] { 20, 30, 50 };

    /// <summary>
    /// Running point total shared by every AddToSlider coroutine; several run at once and each adds
    /// one point per step, so the total is the sum of all awards.
    /// </summary>
    private float sliderValue = 0;

    [Space(5)]
    [SerializeField] private Sprite collectedCollectable;
    [SerializeField] private Sprite uncollectedCollectable;
    [SerializeField] private Sprite empty;

    [SerializeField] private Sprite bronze;
    [SerializeField] private Sprite silver;
    [SerializeField] private Sprite gold;

    [SerializeField] private Color cBronze;
    [SerializeField] private Color cSilver;
    [SerializeField] private Color cGold;

    [HideInInspector] public bool paused;
    [HideInInspector] public bool finished;
    #endregion
    private void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Level pref 0 has no LevelData thresholds to read.
        if (PlayerPrefs.GetInt("level") == 0)
            return;

        passTimesSeconds = new float[] { LevelData.instance.bronzeTime, LevelData.instance.silverTime, LevelData.instance.goldTime };
        passDeaths = new int[] { LevelData.instance.bronzeDeaths, LevelData.instance.silverDeaths, LevelData.instance.goldDeaths };
    }

    // Update is called once per frame
    void Update()
    {
        // Once finished, Escape only reactivates the finish screen and never pauses.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (finished)
            {
                finishScreen.SetActive(true);
            }
            else if (paused)
            {
                Unpause();
            }
            else
            {
                Pause();
            }
        }
    }

    /// <summary>
    /// timeScale 0 stops physics and scaled waits; freezeMovement makes the player's Update switch
    /// its rigidbody simulation off.
    /// </summary>
    public void Pause()
    {
        paused = true;
        pauseScreen.SetActive(true);
        PlayerMovement.Instance.freezeMovement = true;
        Time.timeScale = 0;
    }

    /// <summary>
    /// Clearing freezeMovement is not enough because the player's Update only ever turns simulation
    /// off, so EnableMovement turns it back on before time resumes.
    /// </summary>
    public void Unpause()
    {
        paused = false;
        pauseScreen.SetActive(false);
        PlayerMovement.Instance.freezeMovement = false;
        PlayerMovement.Instance.EnableMovement();
        Time.timeScale = 1;
    }
    /// <summary>
    /// The player's trigger has already saved the level before this runs; the camera's
    /// CameraMovement component is replaced with CameraWASD.
    /// </summary>
    public void Finish()
    {
        finished = true;
        DrawDeaths.instance.Draw();
        finishScreen.SetActive(true);
        PlayerMovement.Instance.freezeMovement = true;
        Camera c = Camera.main;
        Destroy(c.GetComponent<CameraMovement>());
        c.gameObject.AddComponent(typeof(CameraWASD));
        if (PlayerPrefs.GetInt("level") == 0)
        {
            finishedScreen.SetActive(true);
            displayInfoScreen.SetActive(false);
            return;
        }
        StartCoroutine(FinishCount());
    }

    /// <summary>
    /// Only a pause-screen exit saves here, storing the current state under the current level
    /// index; a finished level was already saved by the finish trigger.
    /// </summary>
    public void Menu()
    {
        if (paused)
        {
            Level level = LevelLoader.instance.SaveLevel(false, true);
            SaveLoadSystem.instance.Save(PlayerPrefs.GetInt("level"), level);
        }

        SceneManager.LoadSceneAsync("Map");
    }

    /// <summary>
    /// LevelLoader is reset before the active scene is reloaded by name.
    /// </summary>
    public void RestartLevel()
    {
        LevelLoader.instance.ResetLevel();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Shows the earned medal, resets every display to zero, then after one real second reveals
    /// collectables, time and deaths in that order, awarding slider points at each stage, and shows
    /// the continue button five scaled seconds later.
    /// </summary>
    private IEnumerator FinishCount()
    {
        switch (LevelLoader.instance.CalculateMedal())
        {
            case Medals.None:
                finishScreenMedal.sprite = empty;
                break;
            case Medals.Bronze:
                finishScreenMedal.sprite = bronze;
                break;
            case Medals.Silver:
                finishScreenMedal.sprite = silver;
                break;
            case Medals.Gold:
                finishScreenMedal.sprite = gold;
                break;
            default:
                break;
        }

        // The scaled waits below and in AddToSlider would never finish if timeScale were still 0.
        Time.timeScale = 1;
        finishedScreen.SetActive(false);
        displayInfoScreen.SetActive(true);

        foreach (Image image in collectables)
        {
            image.sprite = uncollectedCollectable;
        }

        timeBack.color = Color.white;
        timeText.text = "00:00:00.00";

        leftMedal.sprite = empty;
        rightMedal.sprite = bronze;

        slider.value = 0;
        slider.minValue = 0;
        slider.maxValue = bronzeValue;

        deathsText.text = $"0 deaths";
        deathsBack.color = Color.white;

        yield return new WaitForSecondsRealtime(1);

        // Reads the first three LevelLoader collectables, so that list needs at least three
        // entries.
        bool[] collected = new bool[3];
        for (int i = 0; i < 3; i++)
        {
            collected[i] = LevelLoader.instance.collectables[i].GetComponent<Collectable>().collected;
        }

        int incremented = 0;
        for (int i = 0; i < 3; i++)
        {
            if (collected[i])
            {
                collectables[i].sprite = collectedCollectable;
                StartCoroutine(AddToSlider(increment[incremented]));
                incremented++;
                // Each 20-point award takes about one second in AddToSlider, so with these
                // half-second gaps the awards overlap and add to the shared total together.
                yield return new WaitForSeconds(.5f);
            }
        }

        float time = Timer.instance.time;
        float countTime = 0;
        float addValue = 0;
        // Counts the shown time up in 30 steps of a tenth of a real second, about three seconds in
        // all. The tier is checked on the running count with strict less-than, so the last step,
        // about the full time, decides addValue: with thresholds gold 30, silver 60, bronze 90 and
        // a time of 45, steps of 1.5 end on silver and award 50.
        for (int i = 0; i < 30; i++)
        {
            countTime += (time / 30);
            timeText.text = Timer.instance.FormatTime(countTime);
            if (passTimesSeconds[2] > countTime)
            {
                timeBack.color = cGold;
                addValue = 100;
            }
            else if (passTimesSeconds[1] > countTime)
            {
                timeBack.color = cSilver;
                addValue = 50;
            }
            else if (passTimesSeconds[0] > countTime)
            {
                timeBack.color = cBronze;
                addValue = 20;
            }
            else
            {
                timeBack.color = Color.white;
                addValue = 0;
            }
            yield return new WaitForSecondsRealtime(.1f);
        }

        // Only the tier of the final count is awarded, not one award per step.
        StartCoroutine(AddToSlider(addValue));

        // Steps the text from 0 to the death count with no waits, so only the final value is seen;
        // starting at -1 runs the loop at least once, so zero deaths still sets a tier. The tier
        // depends on total deaths, not the step, and uses less-or-equal: thresholds bronze 10,
        // silver 5, gold 2 with 3 deaths give silver and 50 points.
        int deaths = PlayerMovement.Instance.deathPositions.Count;
        for (int i = -1; i < deaths; i++)
        {
            deathsText.text = $"{i + 1} deaths";
            if (deaths <= passDeaths[2])
            {
                deathsBack.color = cGold;
                addValue = 100;
            }
            else if (deaths <= passDeaths[1])
            {
                deathsBack.color = cSilver;
                addValue = 50;
            }
            else if (deaths <= passDeaths[0])
            {
                deathsBack.color = cBronze;
                addValue = 20;
            }
            else
            {
                deathsBack.color = Color.white;
                addValue = 0;
            }
        }

        StartCoroutine(AddToSlider(addValue));

        // Up to 100 points at 0.05 s each take about five seconds, the same as this wait before
        // the continue button appears.
        yield return new WaitForSeconds(5);
        continueButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Adds value points one per 0.05 scaled seconds and re-ranges the bar when the shared total
    /// crosses a threshold. Example: the total going from 59 to 60 switches the icons to bronze and
    /// silver, the range to 60–150 and the fill to the bronze color; the slider value, already 60,
    /// sits at the new minimum. From 300 on, the value is pinned at 300.
    /// </summary>
    private IEnumerator AddToSlider(float value)
    {
        for (int i = 0; i < value; i++)
        {
            slider.value++;
            yield return new WaitForSeconds(.05f);
            sliderValue++;
            if (sliderValue >= bronzeValue && sliderValue < silverValue)
            {
                leftMedal.sprite = bronze;
                rightMedal.sprite = silver;
                slider.maxValue = silverValue;
                slider.minValue = bronzeValue;
                slider.fillRect.GetComponent<Image>().color = cBronze;
            }
            else if (sliderValue >= silverValue && sliderValue < goldValue)
            {
                leftMedal.sprite = silver;
                rightMedal.sprite = gold;
                slider.maxValue = goldValue;
                slider.minValue = silverValue;
                slider.fillRect.GetComponent<Image>().color = cSilver;
            }
            else if (sliderValue >= goldValue)
            {
                slider.fillRect.GetComponent<Image>().color = cGold;
                slider.value = goldValue;
            }
            else
            {
                leftMedal.sprite = empty;
                rightMedal.sprite = bronze;
                slider.maxValue = bronzeValue;
                slider.minValue = 0;
                slider.fillRect.GetComponent<Image>().color = Color.blue;
            }
        }
    }
}
