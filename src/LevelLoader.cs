/*
 * Connects the scene to the save data for the level whose index is stored in PlayerPrefs under
 * "level". Awake resets every collectable to uncollected and applies easy-mode visibility. Start
 * then restores a saved checkpoint and the collectables saved with it, so that order matters.
 * SaveLevel builds the record to store, and CalculateMedal scores the run on time, deaths and
 * collectables.
 */
using UnityEngine;

public class LevelLoader : MonoBehaviour
{
    public static LevelLoader instance;
    public GameObject[] collectables;
    public GameObject[] showOnEasyMode;
    public GameObject[] hideOnEasyMode;
    private void Awake()
    {
        instance = this;
        // PlayerPrefs.GetInt returns 0 when the key is missing.
        int level = PlayerPrefs.GetInt("level");

        var levelData = SaveLoadSystem.instance.Load(level);

        for (int i = 0; i < collectables.Length; i++)
        {
            collectables[i].GetComponent<Collectable>().SetCollected(false);
        }

        if (SaveLoadSystem.instance.IsEasyMode())
        {
            foreach(GameObject tile in hideOnEasyMode)
            {
                tile.SetActive(false);
            }
            foreach(GameObject tile in showOnEasyMode)
            {
                tile.SetActive(true);
            }
        }
    }
    private void Start()
    {
        int level = PlayerPrefs.GetInt("level");

        var levelData = SaveLoadSystem.instance.Load(level);
        print(levelData.checkpoint[0].ToString() + ", " + levelData.checkpoint[1].ToString());
        // A checkpoint of (0, 0) counts as none, so a checkpoint exactly at the origin is not
        // restored.
        if(levelData.checkpoint[0] != 0 || levelData.checkpoint[1] != 0)
        {
            PlayerMovement.Instance.GetComponent<Transform>().position = new Vector3(levelData.checkpoint[0], levelData.checkpoint[1], 0);
            PlayerMovement.Instance.checkpoint = new Vector3(levelData.checkpoint[0], levelData.checkpoint[1], 0);
            foreach (GameObject collectable in collectables)
            {
                // IndexOf gives the collectable's slot in the array, matching the order
                // CollectablesCollected saves in.
                collectable.GetComponent<Collectable>().SetCollected(levelData.collectedCollectables[System.Array.IndexOf(collectables, collectable)]);
            }
        }
    }
    /// <summary>
    /// Returns the record and does not save it. An alternate exit keeps completion, marks the
    /// hidden goal done and clears the checkpoint. A checkpoint save keeps completion and medal and
    /// adds checkpoint, collectables and time. A normal finish marks the level completed and clears
    /// the checkpoint. In every branch but the checkpoint save, the medal stored is the better of
    /// the new and saved ones.
    /// </summary>
    public Level SaveLevel(bool altExit = false, bool saveCheckpoint = false)
    {
        var levelData = SaveLoadSystem.instance.Load(PlayerPrefs.GetInt("level"));
        // Checkpoints are stored as whole units.
        int[] checkpoint = { Mathf.RoundToInt(PlayerMovement.Instance.checkpoint.x), Mathf.RoundToInt(PlayerMovement.Instance.checkpoint.y) };
        try
        {
            if(altExit)
            {
                return new Level(levelData.completed, IsMedalHigher(CalculateMedal(), levelData.medal) ? CalculateMedal() : levelData.medal, new int[2], true);
            }
            else if(saveCheckpoint)
            {
                return new Level(levelData.completed, levelData.medal, checkpoint, levelData.hiddenCompleted, CollectablesCollected(), Timer.instance.time);
            }
            else
            {
                return new Level(true, IsMedalHigher(CalculateMedal(), levelData.medal) ? CalculateMedal() : levelData.medal, new int[2], levelData.hiddenCompleted);
            }
        }
        catch (System.IndexOutOfRangeException)
        {
            // If building the record throws IndexOutOfRangeException, a completed record is
            // returned instead. It keeps the checkpoint only for a checkpoint save and leaves the
            // hidden goal unset.
            return new Level(true, IsMedalHigher(CalculateMedal(), levelData.medal) ? CalculateMedal() : levelData.medal, saveCheckpoint ? checkpoint : new int[2], false);
        }
    }
    /// <summary>
    /// Time must be strictly under a threshold and deaths at most one. Each category gives 100, 50
    /// or 20. For example, gold time (100), silver deaths (50) and two collectables (50) total 200,
    /// which gives Silver. Three bronze results total 60, which gives Bronze.
    /// </summary>
    public Medals CalculateMedal()
    {
        int xp = 0;
        if (Timer.instance.time < LevelData.instance.goldTime)
        {
            xp += 100;
        }
        else if (Timer.instance.time < LevelData.instance.silverTime)
        {
            xp += 50;
        }
        else if (Timer.instance.time < LevelData.instance.bronzeTime)
        {
            xp += 20;
        }
        int deaths = PlayerMovement.Instance.deathPositions.Count;
        if (deaths <= LevelData.instance.goldDeaths)
        {
            xp += 100;
        }
        else if (deaths <= LevelData.instance.silverDeaths)
        {
            xp += 50;
        }
        else if (deaths <= LevelData.instance.bronzeDeaths)
        {
            xp += 20;
        }
        int collectedCount = 0;
        foreach (GameObject x in collectables)
        {
            if (x.GetComponent<Collectable>().collected)
            {
                collectedCount++;
            }
        }
        // Only exact counts score, so more than three collected adds nothing.
        if (collectedCount == 3)
        {
            xp += 100;
        }
        else if (collectedCount == 2)
        {
            xp += 50;
        }
        else if (collectedCount == 1)
        {
            xp += 20;
        }
        if (xp >= 300)
        {
            return Medals.Gold;
        }
        else if (xp >= 150)
        {
            return Medals.Silver;
        }
        else if (xp >= 60)
        {
            return Medals.Bronze;
        }
        else
        {
            return Medals.None;
        }
    }
    /// <summary>
    /// Clears the timer and checkpoint in play and in the save, and leaves completion and medal as
    /// they are.
    /// </summary>
    public void ResetLevel()
    {
        var levelData = SaveLoadSystem.instance.Load(PlayerPrefs.GetInt("level"));

        Timer.instance.time = 0;
        PlayerMovement.Instance.checkpoint = new Vector2(0, 0);
        levelData.time = 0;
        levelData.checkpoint = new int[2];
        SaveLoadSystem.instance.Save(PlayerPrefs.GetInt("level"), levelData);
    }
    public bool IsMedalHigher(Medals medal1,Medals medal2)
    {
        int medal1Num = GetMedalNumber(medal1);
        int medal2Num = GetMedalNumber(medal2);
        return medal1Num > medal2Num;
    }
    /// <summary>
    /// Ranks medals for comparison; None and any other value count as 0.
    /// </summary>
    public int GetMedalNumber(Medals medal)
    {
        switch (medal)
        {
            case Medals.Gold:
                return 3;
            case Medals.Silver:
                return 2;
            case Medals.Bronze:
                return 1;
            default:
                return 0;
        }
    }
    /// <summary>
    /// The order follows the collectables array, which Start relies on when restoring.
    /// </summary>
    public bool[] CollectablesCollected()
    {
        bool[] collectedCollectables = new bool[collectables.Length];
        for (int i = 0; i < collectables.Length; i++)
        {
            collectedCollectables[i] = collectables[i].GetComponent<Collectable>().collected;
        }
        return collectedCollectables;
    }
}
