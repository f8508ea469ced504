// The scenes of the game, set up in code as the Unity editor would hold them: objects, components, names, tags
// and inspector values. Sprites are named placeholders and clips are silent with a length.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public static class Scenes
{
    // H hedge, M the mower's spawn point, G grass, S stone, C crystal, A animal, P the two partner portals.
    static readonly string[] map = { "HHHHHHHHH", "HC.AMS.PH", "H.HH.HHGH", "HGP..G..H", "HHHHHHHHH" };
    /// <summary>
    /// Built once by Register while no scene is loaded, then reused by every later scene build.
    /// </summary>
    static GameObject playerPrefab, levelPrefab;

    /// <summary>Builds the prefabs before any scene is loaded, then registers every scene under the name the scripts load.</summary>
    public static void Register()
    {
        // A second call returns here, so the prefabs are made once and the scene table is filled
        // once.
        if (playerPrefab)
            return;
        playerPrefab = PlayerPrefab();
        levelPrefab = LevelPrefab();
        Engine.scenes["Menu"] = Menu;
        Engine.scenes["LevelSelect"] = LevelSelect;
        Engine.scenes["Credits"] = Credits;
        // Intro and WinEnd share the Story builder, each with three lines of text.
        Engine.scenes["Intro"] = () => Story("The old gardener has fallen ill.", "His meadows grow wild and the animals roam.",
            "Take his mower and tame the grass before the sun sets.");
        Engine.scenes["WinEnd"] = () => Story("Every meadow is mown.", "The gardener walks out into his tidy garden.",
            "He smiles, and the crystals shine.");
        // Fifteen level scenes, A1L1 to A3L5, are all built by Level, which reads the act and
        // level back from the name.
        for (int act = 1; act <= 3; act++)
            for (int level = 1; level <= 5; level++)
                Engine.scenes[$"A{act}L{level}"] = Level;
    }

    /// <summary>
    /// Makes a new object with one component of type T and returns the component rather than the
    /// object. The object is placed under parent when one is given, and at the root otherwise.
    /// </summary>
    static T Add<T>(string name, Transform parent = null) where T : Component, new()
    {
        var o = new GameObject(name);
        o.transform.parent = parent;
        return o.AddComponent<T>();
    }

    /// <summary>
    /// The clip is mono at 44100 Hz with the sample count truncated, so its length comes back as
    /// about seconds: 0.3 gives 13230 samples and a length of 0.3.
    /// </summary>
    static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    // Music plays on awake and loops; effect sounds do neither.
    static AudioSource Sound(GameObject o, string clip, float seconds, bool music = false)
    {
        var source = o.AddComponent<AudioSource>();
        source.clip = Clip(clip, seconds);
        // The chained assignment sets loop and playOnAwake both to music.
        source.loop = source.playOnAwake = music;
        return source;
    }

    static GameObject PlayerPrefab()
    {
        var player = new GameObject("Player") { tag = "Player" };
        player.AddComponent<Player>();
        // In these scenes only the player has a Rigidbody2D, and Engine.Triggers starts contact
        // checks only from such objects. So trigger contacts are found only between the player and
        // tiles.
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<Collider2D>();
        // The sprite name starts with M, so View marks the mower's cell with 'M'.
        player.AddComponent<SpriteRenderer>().sprite = new Sprite("Mower");
        player.AddComponent<Animator>();
        // These are two effect sources that neither loop nor play on awake. Steps is added first,
        // so GetComponent<AudioSource> on the player returns it.
        Sound(player, "Steps", 0.3f);
        Sound(player, "Mowing", 1);
        return player;
    }

    static GameObject LevelPrefab()
    {
        // The root holds a LevelElement whose fields point at its own Title, Act and Thumbnail
        // children; Instantiate repoints such fields at the copied children.
        var element = Add<LevelElement>("Level");
        element.LevelTitle = Add<Text>("Title", element.transform);
        element.actText = Add<Text>("Act", element.transform);
        element.UIthumbnail = Add<Image>("Thumbnail", element.transform);
        return element.gameObject;
    }

    static void Menu()
    {
        // One object named Resolutions carries the controller, its Dropdown and the menu music, so
        // "set Resolutions n" in Program reaches this dropdown.
        var menu = Add<MainMenuController>("Resolutions");
        menu.resolutionDropdown = menu.gameObject.AddComponent<Dropdown>();
        Sound(menu.gameObject, "Menu music", 90, true);
        menu.settings = Add<Animation>("SettingsPanel");
        // Each clip is registered under its own name, so GetClip with either name finds it.
        foreach (var name in new[] { "SettingsPanelOpen", "SettingsPanelClose" })
            menu.settings.AddClip(new AnimationClip { name = name }, name);
        // The sliders are children of SettingsPanel, so they are active only while it is, and
        // GameObject.Find reaches them only then.
        menu.musicSlider = Add<Slider>("MusicSlider", menu.settings.transform);
        menu.sfxSlider = Add<Slider>("SfxSlider", menu.settings.transform);
    }

    static void LevelSelect()
    {
        var list = Add<LevelList>("LevelList");
        list.audioSource = Sound(list.gameObject, "Menu music", 90, true);
        list.ListParent = new GameObject("Levels");
        list.levelPrefab = levelPrefab;
        // Item i, from 0 to 14, gets act i / 5 + 1 and level i % 5 + 1. For example, item 7 is act
        // 2, level 3, named Meadow 8, matching scene A2L3.
        list.levelList = Enumerable.Range(0, 15).Select(i => new LevelItem
        {
            actID = i / 5 + 1, levelID = i % 5 + 1, name = "Meadow " + (i + 1), thumbnail = new Sprite("Meadow " + (i + 1)),
        }).ToArray();
    }

    /// <summary>
    /// Needs at least three lines; only the first panel starts active.
    /// </summary>
    static void Story(params string[] lines)
    {
        var intro = Add<Intro>("Intro");
        // The panels are named Introduction1 to Introduction3, and each is a separate root object.
        var panels = Enumerable.Range(1, 3).Select(i => Add<TextMeshProUGUI>("Introduction" + i)).ToArray();
        for (int i = 0; i < 3; i++)
        {
            panels[i].text = lines[i];
            panels[i].gameObject.SetActive(i == 0);
        }
        (intro.Introduction1, intro.Introduction1Text) = (panels[0].gameObject, panels[0]);
        (intro.Introduction2, intro.Introduction2Text) = (panels[1].gameObject, panels[1]);
        (intro.Introduction3, intro.Introduction3Text) = (panels[2].gameObject, panels[2]);
    }

    static void Credits()
    {
        var credits = Add<CreditsManager>("Credits");
        // The credits music loops and plays on awake; the thanks text is a separate root object.
        credits.audioSource = Sound(credits.gameObject, "Credits music", 120, true);
        Add<Text>("Thanks").text = "THANK YOU FOR PLAYING";
    }

    static void Level()
    {
        // Engine.Load sets the scene name before calling this builder, so the name here is the
        // level being built.
        string scene = SceneManager.GetActiveScene().name;
        // Act and level come from characters 1 and 3 of the name: "A2L4" gives '2' - '0' = 2 and
        // '4' - '0' = 4, so only single-digit numbers fit.
        var manager = Add<GameManager>("GameManager");
        (manager.act, manager.level, manager.playerPrefab) = (scene[1] - '0', scene[3] - '0', playerPrefab);
        // Tagged MainCamera so that tag searches can find it.
        var camera = Add<CameraController>("Main Camera");
        camera.gameObject.tag = "MainCamera";
        var music = Add<MusicController>("AudioController");
        music.audioSource = Sound(music.gameObject, "Meadow loop", 120, true);
        music.birdSource = Sound(music.gameObject, "Birds", 60, true);
        // musicLoop is the same clip that audioSource starts with; the victory, lose and hurry
        // clips sit on no source here.
        music.musicLoop = music.audioSource.clip;
        (music.victoryMusic, music.loseMusic, music.intenseClip) = (Clip("Victory", 20), Clip("Time is up", 20), Clip("Hurry", 10));

        // The win, crystal and lose panels and the time text are built only by name, and no field
        // here holds them.
        var win = new GameObject("WinPanel").transform;
        Add<Text>("SecondsRemained", win);
        Add<Image>("HasCollectedDiamond", win).sprite = new Sprite("Crystal (grey)");
        new GameObject("RingCollectedPanelDeactivated");
        Add<Image>("Crystal", new GameObject("RingCollectedPanelActivated").transform).sprite = new Sprite("Crystal (lit)");
        Add<Text>("LoseText", new GameObject("LosePanel").transform).text = "TIME IS UP";
        Add<Text>("RemainingTime");

        // Holds the previous portal, so each P is paired with the one found before it; the map's
        // two Ps end up as each other's partners.
        Portal first = null;
        for (int row = 0; row < map.Length; row++)
            for (int column = 0; column < map[row].Length; column++)
            {
                char c = map[row][column];
                // Column becomes x and row becomes negative y, so row 0 is the top and View prints
                // the map the same way up. M at row 1, column 4 sits at (4, -1), with the camera
                // at z -10 above it.
                var at = new Vector3(column, -row);
                if (c == 'M')
                    (manager.spawnPoint, camera.transform.position) = (at, new Vector3(column, -row, -10));
                // The spawn and empty cells get no tile.
                if (c == 'M' || c == '.')
                    continue;
                var tile = Add<SpriteRenderer>("Tile");
                tile.transform.position = at;
                // Only hedges are solid. Every other tile is a trigger, which Physics2D.Raycast
                // passes through and the player's contacts report.
                tile.gameObject.AddComponent<Collider2D>().isTrigger = c != 'H';
                switch (c)
                {
                    case 'H':
                        tile.sprite = new Sprite("Hedge");
                        break;
                    case 'G':
                        // Grass and stone tiles get no sprite here, so View shows them only once a
                        // sprite is set, from the lists given to their scripts.
                        tile.gameObject.tag = "Grass";
                        tile.gameObject.AddComponent<GrasSpot>().grasSprites.AddRange(new[] { new Sprite("Grass"), new Sprite("Grass (tall)") });
                        break;
                    case 'S':
                        tile.gameObject.tag = "Stone";
                        tile.gameObject.AddComponent<StoneSpot>().stoneSprites.AddRange(new[] { new Sprite("Stone"), new Sprite("Stone (mossy)") });
                        Sound(tile.gameObject, "Thud", 0.3f);
                        break;
                    case 'C':
                        tile.gameObject.tag = "Crystal";
                        tile.sprite = new Sprite("Crystal");
                        tile.gameObject.AddComponent<CrystalSpot>();
                        Sound(tile.gameObject, "Chime", 1);
                        break;
                    case 'A':
                        tile.gameObject.tag = "Animal";
                        tile.sprite = new Sprite("Animal");
                        tile.gameObject.AddComponent<AnimalSpot>().hitSprite = new Sprite("animal (hit)");
                        break;
                    case 'P':
                        tile.sprite = new Sprite("Portal");
                        var portal = tile.gameObject.AddComponent<Portal>();
                        Sound(tile.gameObject, "Whoosh", 0.5f);
                        if (first)
                            (first.partnerPortal, portal.partnerPortal) = (portal.gameObject, first.gameObject);
                        first = portal;
                        break;
                }
            }
    }
}
