/*
 * Keeps all level progress as one JSON Save in PlayerPrefs, under a key built from the currentGame
 * pref. Every call reads and parses the whole Save, changes it and writes it back, so nothing is
 * cached in memory. The first instance survives scene loads and later ones destroy themselves.
 */
using System.Collections.Generic;
using UnityEngine;

public enum Medals
{
    None,
    Bronze,
    Silver,
    Gold
}

public class SaveLoadSystem : MonoBehaviour
{
    public static SaveLoadSystem instance;
    [HideInInspector]
    public string prefName;

    /// <summary>
    /// prefName is fixed by the first instance, so a later change to currentGame is not picked up.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            prefName = "save-" + PlayerPrefs.GetString("currentGame");
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Replaces one level's entry; the checkpoint is rounded to integers, e.g. (2.6, -1.4) becomes
    /// [3, -1], and collectables and time take the Level defaults. The level index must lie inside
    /// the stored array.
    /// </summary>
    public void Save(int level, bool completed, Medals medal, Vector2 checkpoint, bool alternateExit = false)
    {
        Save save = JsonUtility.FromJson<Save>(PlayerPrefs.GetString(prefName));

        save.levels[level] = new Level(completed, medal, new[] { Mathf.RoundToInt(checkpoint.x), Mathf.RoundToInt(checkpoint.y) }, alternateExit);

        PlayerPrefs.SetString(prefName, JsonUtility.ToJson(save));
    }

    public void Save(int level, Level _level)
    {
        Save save = JsonUtility.FromJson<Save>(PlayerPrefs.GetString(prefName));

        save.levels[level] = _level;

        PlayerPrefs.SetString(prefName, JsonUtility.ToJson(save));
    }

    public Level Load(int level)
    {
        Save save = JsonUtility.FromJson<Save>(PlayerPrefs.GetString(prefName));
        return save.levels[level];
    }

    /// <summary>
    /// An empty level array is first filled with 30 blank levels; then each of the 30 entries is
    /// loaded by its own full read.
    /// </summary>
    public Level[] LoadAll()
    {
        Save save = JsonUtility.FromJson<Save>(PlayerPrefs.GetString(prefName));

        if (save.levels.Length == 0)
        {
            SaveBlank();
        }

        List<Level> levels = new();
        for (int i = 0; i < 30; i++)
        {
            levels.Add(Load(i));
        }
        return levels.ToArray();
    }

    /// <summary>
    /// Overwrites the whole save, so easy mode is reset to false as well.
    /// </summary>
    public void SaveBlank()
    {
        List<Level> lvlList = new();

        Save save = new(false, new Level[0]);
        for (int i = 0; i < 30; i++)
        {
            lvlList.Add(new Level(false, Medals.None, new int[2]));
        }
        save.levels = lvlList.ToArray();
        PlayerPrefs.SetString(prefName, JsonUtility.ToJson(save));
    }

    public void SetEasyMode(bool isEasyMode)
    {
        Save save = JsonUtility.FromJson<Save>(PlayerPrefs.GetString(prefName));
        save.isEasyMode = isEasyMode;
        PlayerPrefs.SetString(prefName, JsonUtility.ToJson(save));
    }

    public bool IsEasyMode()
    {
        Save save = JsonUtility.FromJson<Save>(PlayerPrefs.GetString(prefName));
        return save.isEasyMode;
    }
}
