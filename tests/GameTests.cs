/*
 * Plays the game's scenes end to end through Program and Engine, which start a scene, feed keys,
 * clicks, slider values and waits, and step frames, then checks what the scene shows.
 * Program.Start loads a scene and Program.Run takes one command: a key name, "wait n", "set name
 * value" or "click name [argument]". The helpers at the top look up objects by name or tag in the
 * active scene. Engine.objects, Engine.quit, PlayerPrefs and the active scene are static and
 * shared, so the assembly attribute runs the tests one at a time.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the example's scenes through the real scripts, as a player at the keyboard would.
public class GameTests
{
    static string Scene => SceneManager.GetActiveScene().name;
    /// <summary>
    /// GameObject.Find returns null when no active object has that name, so this throws rather than
    /// returning a missing component.
    /// </summary>
    static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    static GameManager Manager => Find<GameManager>("GameManager");
    static Vector3 PlayerAt => GameObject.FindWithTag("Player").transform.position;
    /// <summary>
    /// GameObject.Find skips inactive objects, so this tells a hidden panel from a shown one.
    /// </summary>
    static bool Shown(string name) => GameObject.Find(name) != null;

    /// <summary>
    /// Each character is sent as its own command, so "ssd" is three key presses in order.
    /// </summary>
    static void Walk(string keys)
    {
        foreach (var key in keys)
            Program.Run(key.ToString());
    }

    [Fact]
    public void IntroTypesEachPanelThenLeadsToTheFirstLevelOrTheCredits()
    {
        Program.Start("Intro");
        var first = Find<TextMeshProUGUI>("Introduction1");
        // The first snapshot must be non-empty and a strict prefix of the text two seconds later,
        // which shows the panel is typed out over time.
        var typed = first.text;
        Program.Run("wait 2");
        Assert.True(typed.Length > 0 && typed.Length < first.text.Length && first.text.StartsWith(typed));
        Program.Run("x");
        Assert.False(Shown("Introduction1"));
        Assert.True(Shown("Introduction2"));
        // From the second panel, two more presses reach the first level.
        Walk("xx");
        Assert.Equal("A1L1", Scene);
        Program.Start("WinEnd");
        Walk("xxx");
        Assert.Equal("Credits", Scene);
    }

    [Fact]
    public void SettingsAreSeededOnTheFirstStartThenSavedAndLoaded()
    {
        // Clearing every preference lets the Menu start seed both volumes with 1.
        PlayerPrefs.DeleteAll();
        Program.Start("Menu");
        Assert.Equal(1, PlayerPrefs.GetFloat("MusicMultiplyer"));
        Assert.Equal(1, PlayerPrefs.GetFloat("SoundMultiplayer"));
        Program.Run("set MusicSlider 0.4");
        Program.Run("set SfxSlider 0.5");
        Program.Run("click SaveSettings");
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("SoundMultiplayer"));
        // The saved music value is the one shown on the AudioSource of the Resolutions object.
        Assert.Equal(0.4f, Find<AudioSource>("Resolutions").volume);
        // Reloading the Menu and opening settings shows that the sliders take their values from
        // the saved preferences.
        Program.Start("Menu");
        Program.Run("click OpenSettingsMenu");
        Assert.Equal(0.4f, Find<Slider>("MusicSlider").value);
        Assert.Equal(0.5f, Find<Slider>("SfxSlider").value);
    }

    [Fact]
    public void ResolutionsAreListedAndTheChosenOneApplied()
    {
        Program.Start("Menu");
        var dropdown = Find<Dropdown>("Resolutions");
        Assert.Equal(new[] { "1280x720", "1600x900", "1920x1080" }, dropdown.options.Select(o => o.text));
        var current = Screen.currentResolution;
        // The preselected option is the screen's current resolution.
        Assert.Equal($"{current.width}x{current.height}", dropdown.options[dropdown.value].text);
        // Option index 1 is "1600x900", so applying it gives a width of 1600.
        Program.Run("set Resolutions 1");
        Program.Run("click SetTempResolution");
        Assert.Equal(1600, Screen.currentResolution.width);
        Assert.Equal(275f, dropdown.transform.GetChild(0).localPosition.x);
    }

    [Fact]
    public void MenuButtonsOpenTheLevelSelectTheCreditsAndQuit()
    {
        Program.Start("Menu");
        Program.Run("click GoToLevelSelection");
        Assert.Equal("LevelSelect", Scene);
        Program.Start("Menu");
        Program.Run("click ShowCredits");
        Assert.Equal("Credits", Scene);
        // The flag is static and may stay set from earlier, so it is cleared to show that this
        // click sets it.
        Engine.quit = false;
        Program.Start("Menu");
        Program.Run("click ExitGame");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void LevelSelectListsEveryLevelAndOpensIt()
    {
        Program.Start("LevelSelect");
        // Titles and acts come in pairs in object order, so 30 texts are 15 levels. Skipping 12
        // lands on the seventh pair, which is act 2 level 2 at five levels per act.
        var texts = Engine.objects.Where(o => o.name == "Title" || o.name == "Act").Select(o => o.GetComponent<Text>().text).ToList();
        Assert.Equal(30, texts.Count);
        Assert.Equal(new[] { "Meadow 7", "ACT 2 LEVEL 2" }, texts.Skip(12).Take(2));
        Program.Run("click LoadLevel 7");
        Assert.Equal("A2L2", Scene);
        Program.Start("LevelSelect");
        Program.Run("click ChangeToMenu");
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void PlayerStepsOneTileAKeyAndIsBlockedByHedges()
    {
        Program.Start("A1L1");
        // Holding S moves one tile within 8 frames and another by frame 12, so a held key repeats
        // the step.
        Input.SetKey(KeyCode.S, true);
        Program.Frames(8 / 60f);
        Assert.Equal(new Vector3(4, -2), PlayerAt);
        Program.Frames(4 / 60f);
        Input.SetKey(KeyCode.S, false);
        Assert.Equal(new Vector3(4, -3), PlayerAt);
        Program.Frames(0.25f);
        // Pressing a flips the sprite to face left, and the d that follows turns it back.
        Program.Run("a");
        Assert.True(GameObject.FindWithTag("Player").GetComponent<SpriteRenderer>().flipX);
        Walk("dww");
        Assert.False(GameObject.FindWithTag("Player").GetComponent<SpriteRenderer>().flipX);
        // This last press leaves the player at (4, -1), so the tile above is blocked.
        Program.Run("w");
        Assert.Equal(new Vector3(4, -1), PlayerAt);
    }

    [Fact]
    public void MowingTheLastPatchWinsAndStopsPlayerAndClock()
    {
        Program.Start("A1L1");
        var manager = Manager;
        Walk("ssd");
        // The level starts with three patches, so after "ssd" has mowed one, two are left.
        Assert.Equal(2, manager.grasObjects.Count);
        Walk("ddwwa");
        Assert.Empty(manager.grasObjects);
        var remaining = Find<Text>("RemainingTime").text;
        // The win text repeats the frozen clock value followed by " SECONDS REMAINED".
        Assert.Equal(remaining + " SECONDS REMAINED", Find<Text>("SecondsRemained").text);
        Assert.Equal("Crystal (grey)", Find<Image>("HasCollectedDiamond").sprite.name);
        var music = Find<MusicController>("AudioController");
        Assert.Same(music.victoryMusic, music.audioSource.clip);
        // After the win, a key press and two seconds move neither the player from (1, -3) nor the
        // clock.
        Walk("d");
        Program.Run("wait 2");
        Assert.Equal(new Vector3(1, -3), PlayerAt);
        Assert.Equal(remaining, Find<Text>("RemainingTime").text);
    }

    [Fact]
    public void StonesSendThePlayerBackShakeTheCameraAndCostTime()
    {
        Program.Start("A1L1");
        float before = Manager.time;
        Program.Run("d");
        // Walking into the stone leaves the player on his starting tile.
        Assert.Equal(new Vector3(4, -1), PlayerAt);
        Assert.NotEqual(-1f, GameObject.FindWithTag("MainCamera").transform.position.y);
        // Each stone hit adds about 2.25 to the manager's time, and a second hit doubles it.
        Assert.InRange(Manager.time - before, 2.25f, 2.3f);
        Program.Run("d");
        Assert.InRange(Manager.time - before, 4.5f, 4.6f);
    }

    [Fact]
    public void AnimalCostsOneLifeOnceAndShowsItsHitSprite()
    {
        Program.Start("A1L1");
        var manager = Manager;
        // Single also checks that the level holds exactly one animal.
        var animal = manager.animalObjects.Single();
        // Touching the animal a second time costs no further life, because it has been removed
        // from the list.
        Walk("ada");
        Assert.Equal(2, manager.lives);
        Assert.Empty(manager.animalObjects);
        Assert.Equal("animal (hit)", animal.GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void CrystalSwapsThePanelsAndLightsTheWinPanel()
    {
        Program.Start("A1L1");
        Walk("aaa");
        Assert.False(Shown("RingCollectedPanelDeactivated"));
        Assert.True(Shown("RingCollectedPanelActivated"));
        // The crystal was collected first, so on this win the crystal icon is lit instead of grey.
        Walk("ssdssaa");
        Assert.True(Shown("WinPanel"));
        Assert.Equal("Crystal (lit)", Find<Image>("HasCollectedDiamond").sprite.name);
    }

    [Fact]
    public void PortalSendsThePlayerToItsPartnerAndNotBackUntilHeStepsAgain()
    {
        Program.Start("A1L1");
        Walk("ssaa");
        // The wait lets the teleport to the partner portal at (7, -1) finish.
        Program.Run("wait 1");
        Assert.Equal(new Vector3(7, -1), PlayerAt);
        // Stepping off the portal and back on is what sends the player back to (2, -3).
        Walk("sw");
        Assert.Equal(new Vector3(2, -3), PlayerAt);
    }

    [Fact]
    public void ClockCountsDownTurnsIntenseAndEndsTheLevel()
    {
        Program.Start("A1L1");
        var music = Find<MusicController>("AudioController");
        Assert.Equal("59", Find<Text>("RemainingTime").text);
        Program.Run("wait 31");
        // The clock shows 59 minus the elapsed seconds: 59 - 31 = 28.
        Assert.Equal("28", Find<Text>("RemainingTime").text);
        Assert.Same(music.intenseClip, music.audioSource.clip);
        // 700 frames of 1/60 s is about 11.7 s. This bounds the wait for the intense clip to give
        // way to the loop.
        for (int frame = 0; frame < 700 && music.audioSource.clip == music.intenseClip; frame++)
            Engine.Step(1 / 60f);
        Assert.Same(music.musicLoop, music.audioSource.clip);
        Program.Run("wait 30");
        Assert.True(Shown("LosePanel"));
        Assert.Same(music.loseMusic, music.audioSource.clip);
        // Once the level is lost, keys no longer move the player.
        Program.Run("s");
        Assert.Equal(new Vector3(4, -1), PlayerAt);
    }

    [Fact]
    public void LevelButtonsRetryLoadTheNextLevelAndGoBack()
    {
        Program.Start("A1L1");
        Walk("ssd");
        Program.Run("click Retry");
        Assert.Equal("A1L1", Scene);
        Assert.Equal(3, Manager.grasObjects.Count);
        // The pairs cover a step inside an act, a step across an act, and the last level leading
        // to WinEnd.
        foreach (var (from, to) in new[] { ("A1L1", "A1L2"), ("A1L5", "A2L1"), ("A3L5", "WinEnd") })
        {
            Program.Start(from);
            Program.Run("click LoadNextLevel");
            Assert.Equal(to, Scene);
        }
        Program.Start("A1L1");
        // The button named GoToMainMenu leads to the level select.
        Program.Run("click GoToMainMenu");
        Assert.Equal("LevelSelect", Scene);
    }

    [Fact]
    public void CameraFollowsThePlayer()
    {
        Program.Start("A1L1");
        var camera = GameObject.FindWithTag("MainCamera").transform;
        Program.Run("s");
        // One step later the camera is between its start and the player's new row, so it moves
        // smoothly rather than snapping.
        Assert.InRange(camera.position.y, -1.99f, -1.2f);
        Program.Run("wait 2");
        // The camera settles on the player's row, to two decimal places, and keeps z at -10.
        Assert.Equal(-2, camera.position.y, 2);
        Assert.Equal(-10, camera.position.z);
    }

    [Fact]
    public void CreditsGoBackToTheMenu()
    {
        Program.Start("Credits");
        Program.Run("click BackToMainMenu");
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void SavedVolumesScaleEverySource()
    {
        PlayerPrefs.SetFloat("MusicMultiplyer", 0.5f);
        PlayerPrefs.SetFloat("SoundMultiplayer", 0.25f);
        foreach (var scene in new[] { "A1L1", "LevelSelect", "Credits" })
        {
            Program.Start(scene);
            var music = GameObject.Find("AudioController")?.GetComponent<MusicController>().audioSource;
            var sources = Engine.objects.SelectMany(o => o.GetComponents<AudioSource>()).ToList();
            // When a scene has no AudioController, music is null and every source is expected at
            // the music volume of 0.5.
            Assert.All(sources, s => Assert.Equal(s == music || music == null ? 0.5f : 0.25f, s.volume));
        }
    }
}
