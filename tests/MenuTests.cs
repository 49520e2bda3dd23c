/*
 * Checks the main menu and its helpers through the simulated engine. It covers the new-game
 * confirmation and its show and hide animations, quitting and continuing, the settings screen and
 * SettingsManager, the save store kept as JSON in PlayerPrefs, and the fades of the Beginning
 * scene. Tests read stored state straight from PlayerPrefs or from the singletons to confirm what
 * each click or call wrote.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Reads the save string stored in PlayerPrefs under the key save- and parses it with
    /// JsonUtility. This goes around SaveLoadSystem, so the stored form itself is checked.
    /// </summary>
    private static Save StoredSave() => JsonUtility.FromJson<Save>(PlayerPrefs.GetString("save-"));

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void NewGameWritesABlankSaveAndOpensTheBeginning(bool easyMode)
    {
        Scenes.Boot();
        Game.Click("NewGame");
        // The confirm panel zooms in: its scale is 0.1 right after the click and reaches 1 within
        // 0.7 s. The third argument makes the comparison to three decimal places.
        Assert.Equal(0.1f, Game.Find("ConfirmNewGame").transform.localScale.x, 3);
        Engine.Wait(0.7f);
        Assert.Equal(1f, Game.Find("ConfirmNewGame").transform.localScale.x, 3);
        if (easyMode) Game.Click("EasyMode");
        Game.Click("Start");

        Assert.Equal("Beginning", SceneManager.GetActiveScene().name);
        // Starting writes the camera as a comma-separated string matching the map's opening
        // position, and sets level 0. It also writes a fresh save of 30 uncompleted levels that
        // carries the easy-mode choice.
        Assert.Equal("-5,-10,-10", PlayerPrefs.GetString("cameraPosition"));
        Assert.Equal(0, PlayerPrefs.GetInt("level"));
        Save save = StoredSave();
        Assert.Equal(easyMode, save.isEasyMode);
        Assert.Equal(30, save.levels.Length);
        Assert.All(save.levels, level => Assert.False(level.completed));
    }

    [Fact]
    public void FadeStepsTheAlphaInTenStepsAndHidingPlaysItsAnimationBeforeDeactivating()
    {
        Scenes.Boot();
        // Taken from Engine.objects before the panel is shown, so its animation can be switched to
        // Fade before NewGame opens it.
        GameObject confirm = System.Linq.Enumerable.First(Engine.objects, go => go.name == "ConfirmNewGame");
        UiAnimator animator = confirm.GetComponent<UiAnimator>();
        animator.animationType = AnimationType.Fade;
        Game.Click("NewGame");
        // The fade shows alpha 0.1 after the first step and 1 by 0.7 s, which fits steps of 0.1.
        Assert.Equal(0.1f, confirm.GetComponent<Image>().color.a, 3);
        Engine.Wait(0.7f);
        Assert.Equal(1f, confirm.GetComponent<Image>().color.a, 3);

        // Hiding runs the animation in reverse while the object stays active. Alpha drops to 0.9
        // at once, and the object is deactivated only after alpha reaches 0. The zoom run below
        // checks the same order, with the scale ending at 0.
        animator.SetActive(false);
        Assert.True(confirm.activeSelf);
        Assert.Equal(0.9f, confirm.GetComponent<Image>().color.a, 3);
        Engine.Wait(0.7f);
        Assert.False(confirm.activeSelf);
        Assert.Equal(0f, confirm.GetComponent<Image>().color.a, 3);
        animator.animationType = AnimationType.Zoom;
        animator.SetActive(true);
        Engine.Wait(0.7f);
        animator.SetActive(false);
        Assert.True(confirm.activeSelf);
        Engine.Wait(0.7f);
        Assert.False(confirm.activeSelf);
        Assert.Equal(0f, confirm.transform.localScale.x, 3);
    }

    [Fact]
    public void QuitEndsTheGameAndContinueLoadsTheMap()
    {
        Scenes.Boot();
        Game.Click("Quit");
        Assert.True(Engine.quit);
        // Continue is clicked only after a blank save and a camera position exist, the state that
        // a started game leaves behind.
        SaveLoadSystem.instance.SaveBlank();
        PlayerPrefs.SetString("cameraPosition", "0,0,-10");
        Game.Click("Continue");
        Assert.Equal("Map", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SettingsScreenShowsTheStoredDefaultsAndSavesOnEachClick()
    {
        Scenes.Boot();
        // The defaults are particles shown and FPS not forced, with the FPS field hidden until
        // ForceFps is on. The step after the click lets the field appear.
        Assert.True(Game.Get<Toggle>("ShowParticles").isOn);
        Assert.False(Game.Get<Toggle>("ForceFps").isOn);
        Assert.Null(Engine.Find("FpsField"));

        Game.Click("ForceFps");
        Engine.Step();
        Assert.NotNull(Engine.Find("FpsField"));
        // The field text is set without a click, yet clicking ShowTrails still stores 144. So each
        // click saves the current value of every control, not only the one clicked.
        Game.Get<TMP_InputField>("Fps").text = "144";
        Game.Click("ShowTrails");
        Settings settings = SettingsManager.instance.GetSettings();
        Assert.Equal(144, settings.fps);
        Assert.True(settings.forceFps);
        Assert.False(settings.showTrails);
    }

    [Fact]
    public void AnEmptyFpsFieldMakesTheClickThrowAndTheGameGoesOn()
    {
        Scenes.Boot();
        Game.Click("ForceFps");
        Engine.Step();
        Game.Get<TMP_InputField>("Fps").text = "";
        // With an empty FPS field, the click's handler fails with FormatException. Game.Output
        // captures the logged text, the test goes on, and fps keeps its default of 60.
        string output = Game.Output(() => Game.Click("Fps"));
        Assert.Contains("FormatException", output);
        Engine.Step();
        Assert.Equal(60, SettingsManager.instance.GetSettings().fps);
    }

    [Fact]
    public void ChangeSettingParsesOneValueAndKeepsTheOthers()
    {
        Scenes.Boot();
        // Boolean text is parsed without regard to case, so FALSE works. Text that cannot be
        // parsed, such as maybe, throws FormatException to the caller, unlike the logged failure
        // from a click.
        SettingsManager.instance.ChangeSetting(Setting.ShowTrails, "FALSE");
        SettingsManager.instance.ChangeSetting(Setting.Fps, "144");
        Settings settings = SettingsManager.instance.GetSettings();
        Assert.Equal(144, settings.fps);
        Assert.False(settings.showTrails);
        Assert.True(settings.showParticles);
        Assert.Throws<FormatException>(() => SettingsManager.instance.ChangeSetting(Setting.ForceFps, "maybe"));
    }

    [Fact]
    public void SaveSystemKeepsLevelsUnderTheCurrentGameKey()
    {
        Scenes.Boot();
        SaveLoadSystem saves = SaveLoadSystem.instance;
        // SaveBlank starts a fresh save before easy mode and two levels are written. One level
        // goes through the flag overload and one as a ready-made Level.
        saves.SaveBlank();
        saves.SetEasyMode(true);
        saves.Save(2, true, Medals.Silver, new Vector2(3.6f, -1.2f), true);
        saves.Save(3, new Level(false, Medals.Gold, new int[2]));

        Level level = saves.Load(2);
        Assert.True(level.completed && level.hiddenCompleted);
        Assert.Equal(Medals.Silver, level.medal);
        // The checkpoint (3.6, -1.2) is stored as whole numbers, rounded to the nearest, giving
        // {4, -1}.
        Assert.Equal(new[] { 4, -1 }, level.checkpoint);
        Assert.Equal(Medals.Gold, saves.Load(3).medal);
        Assert.True(saves.IsEasyMode());
        Assert.Equal(30, saves.LoadAll().Length);

        // A stored save with an empty level array still loads as 30 levels, so LoadAll returns the
        // full count even then.
        PlayerPrefs.SetString("save-", JsonUtility.ToJson(new Save(false, new Level[0])));
        Assert.Equal(30, saves.LoadAll().Length);
    }

    [Fact]
    public void BeginningFadesOutThenTutorialFadesInAndLoadsTheTutorial()
    {
        // Boots straight into Beginning: the Fade image starts almost opaque and is gone from the
        // scene after 2 s.
        Scenes.Boot("Beginning");
        Image fade = Game.Get<Image>("Fade");
        Assert.True(fade.color.a > 0.95f);
        Engine.Wait(2);
        Assert.Null(Engine.Find("Fade"));

        Game.Click("Tutorial");
        // Clicking Tutorial brings Fade back almost transparent. The earlier fade reference
        // reaching full alpha shows the same Image is reused, and the output logged within 2.1 s
        // names Tutorial.
        Assert.True(Game.Get<Image>("Fade").color.a < 0.05f);
        string output = Game.Output(() => Engine.Wait(2.1f));
        Assert.True(fade.color.a > 0.95f);
        Assert.Contains("Tutorial", output);
    }
}
