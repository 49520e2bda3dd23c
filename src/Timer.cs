/*
 * Counts level time in scaled seconds, continuing from the time stored in this level's save, and
 * only while the player has started moving and is not frozen; PauseFinishManager also uses
 * FormatTime for its count-up.
 */
using UnityEngine;
using TMPro;

public class Timer : MonoBehaviour
{
    public static Timer instance;
    [HideInInspector]
    public float time = 0;

    [SerializeField] private TextMeshProUGUI timerText;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Builds hh:mm:ss and pads the fraction to two digits: 75.5 gives 00:01:15.5, then one 0 to
    /// reach 11 characters, 00:01:15.50; a whole 75 adds the dot and two zeros.
    /// </summary>
    public string FormatTime(float time)
    {
        string text = "";

        time = Mathf.Round(time * 100) / 100;
        if (Mathf.FloorToInt(time / 3600) < 10)
            text += "0";
        text += $"{Mathf.FloorToInt(time / 3600)}:";
        if (Mathf.FloorToInt(time / 60 % 60) < 10)
            text += "0";
        text += $"{Mathf.FloorToInt(time / 60 % 60)}:";
        if (Mathf.FloorToInt(time % 60) < 10)
            text += "0";
        text += $"{Mathf.Round(time % 60 * 100) / 100}";

        while (text.Length < 11)
        {
            
            if (text.Length == 8)
                text += ".";
            else
                text += "0";
        }

        return text;
    }

    // Start is called before the first frame update
    void Start()
    {
        Level level = SaveLoadSystem.instance.Load(PlayerPrefs.GetInt("level"));
        time = level.time;
        timerText.text = "Move to start";
    }

    // Update is called once per frame
    void Update()
    {
        // Before the first input the text stays Move to start.
        if (PlayerMovement.Instance.freezeMovement || !PlayerMovement.Instance.startedMoving)
        {
            return;
        }
        time += Time.deltaTime;
        SetDisplay();
    }

    private void SetDisplay()
    {
        timerText.text = FormatTime(time);
    }
}
