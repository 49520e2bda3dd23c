/*
 * Keeps the player's display options as one JSON string in PlayerPrefs under the key "Settings". A
 * single persistent SettingsManager writes default values in Awake when none are stored. Every
 * read parses a new Settings object from that string, so a caller changes only a copy and must
 * pass it back through SetSettings for the change to persist. ChangeSetting does that read, change
 * one field and write cycle for a single option given as text.
 */
using System;
using UnityEngine;
using static UnityEngine.JsonUtility;
using static UnityEngine.PlayerPrefs;

public enum Setting
{
    ShowParticles,
    ShowTrails,
    ShowInstructions,
    ForceFps,
    Fps
}

[Serializable]
public class Settings
{
    [SerializeField] public bool showParticles = true;
    [SerializeField] public bool showTrails = true;
    [SerializeField] public bool showInstructions = true;
    [SerializeField] public bool forceFps;

    [SerializeField] public int fps = 60;

    public Settings(bool showParticles, bool showTrails, bool showInstructions, bool forceFps, int fps)
    {
        this.showParticles = showParticles;
        this.showTrails = showTrails;
        this.showInstructions = showInstructions;
        this.forceFps = forceFps;
        this.fps = fps;
    }
}

public class SettingsManager : MonoBehaviour
{
    public static SettingsManager instance;

    private void Awake()
    {
        if (instance == null) instance = this;

        if (instance != this) Destroy(gameObject);

        // Defaults are written only when the key is absent, so choices saved earlier survive
        // across sessions and GetSettings has a stored string to parse from the first run on.
        if (!HasKey("Settings"))
        {
            var settings = new Settings(true, true, true, false, 60);
            SetString("Settings", ToJson(settings));
        }

        DontDestroyOnLoad(gameObject);
    }

    public void SetSettings(bool showParticles, bool showTrails, bool showInstructions, bool forceFps, int fps)
    {
        var settings = new Settings(showParticles, showTrails, showInstructions, forceFps, fps);
        SetString("Settings", ToJson(settings));
    }

    public Settings GetSettings()
    {
        return FromJson<Settings>(GetString("Settings"));
    }

    public void SetSettings(Settings settings)
    {
        SetString("Settings", ToJson(settings));
    }

    /// <summary>
    /// Parsing throws on bad text: bool.Parse accepts only true or false in any letter case, and
    /// int.Parse accepts only whole numbers. For example, Fps with "144" stores fps 144 and keeps
    /// the other four fields as they were.
    /// </summary>
    public void ChangeSetting(Setting setting, string value)
    {
        Settings settings = GetSettings();
        switch (setting)
        {
            case Setting.ShowParticles:
                settings.showParticles = bool.Parse(value);
                SetSettings(settings);
                break;
            case Setting.ShowTrails:
                settings.showTrails = bool.Parse(value);
                SetSettings(settings);
                break;
            case Setting.ShowInstructions:
                settings.showInstructions = bool.Parse(value);
                SetSettings(settings);
                break;
            case Setting.ForceFps:
                settings.forceFps = bool.Parse(value);
                SetSettings(settings);
                break;
            case Setting.Fps:
                settings.fps = int.Parse(value);
                SetSettings(settings);
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(setting), setting, null);
        }
    }
}
