// The host's part of Unity, and GameDJ's start: builds each scene that the scripts load by name
// (the objects and the fields that its inspector would hold, with placeholder art and audio),
// runs frames through the stand-in and reads the player's commands from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Holds the songs read once by Start, which every later scene build reuses, and the builders that
/// set each scene's inspector fields before the engine wakes anything.
/// </summary>
public static class Program
{
    /// <summary>
    /// Sample rate in Hz for every clip that Clicks makes. For example, a 60 second clip holds 60 *
    /// 8000 = 480000 samples.
    /// </summary>
    const int Rate = 8000;
    static TextAsset[] songbook;
    static AudioClip[] songfiles;

    /// <summary>
    /// The first argument picks the start scene, and Menu is used when none is given. After that,
    /// each line of standard input is one command until input ends.
    /// </summary>
    public static void Main(string[] args)
    {
        string data = Environment.GetEnvironmentVariable("GAMEDJ_DATA")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameDJ");
        Start(args.Length > 0 ? args[0] : "Menu", data);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                // A failing command is reported and the loop goes on, so one bad line does not end
                // the session. Reflective calls wrap a script's exception, so the inner message is
                // the useful one.
                Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
        }
    }

    /// <summary>
    /// Paths are set before the songbook is read, because the read uses Application.dataPath. Every
    /// scene is registered before Engine.Load, which throws for an unknown name. Resetting
    /// timeScale makes frames advance at full speed, whatever an earlier run in the same process
    /// left behind.
    /// </summary>
    public static void Start(string scene, string persistentDataPath)
    {
        Directory.CreateDirectory(persistentDataPath);
        Application.persistentDataPath = persistentDataPath;
        Application.dataPath = Path.Combine(AppContext.BaseDirectory, "Assets");
        Time.timeScale = 1;
        // Sorting by path gives a fixed song order, because Directory.GetFiles promises none.
        songbook = Directory.GetFiles(Path.Combine(Application.dataPath, "Songs"), "*.json").OrderBy(f => f)
            .Select(f => new TextAsset(File.ReadAllText(f))).ToArray();
        // Each clip is named after the chart's filename and runs 8 seconds past its endtime. For
        // example, a 128 bpm chart ending at 120 gets a 128 second clip of 1024000 samples.
        songfiles = songbook.Select(s => JsonUtility.FromJson<Songnote>(s.text)).Select(s => Clicks(s.filename, s.bpm, s.endtime + 8)).ToArray();
        Scene("Menu", Menu);
        Scene("learn", Learn);
        // Both level-select scenes use the same component. Only nextscene differs, and it sends
        // the player on to the plain or the ranking group scene.
        Scene("Select_level", () => Add<levelselect>("levelselect").nextscene = "Select_Group");
        Scene("Ranking_Select_Level", () => Add<levelselect>("levelselect").nextscene = "Ranking_Select_Group");
        Scene("Select_Group", () => Group(false));
        Scene("Ranking_Select_Group", () => Group(true));
        // Each group name is a scene of its own. All three are built alike from the full songbook.
        foreach (var group in new[] { "ELECTRO HOUSE", "ELECTRO Trap", "BigRoom" })
            Scene(group, SongChoice);
        Scene("Game", Game);
        Scene("Result", Result);
        // groupname receives the '#'-separated list of song filenames, not the group's name. The
        // group name only names the background sprite.
        Scene("Ranking ELECTRO HOUSE", () => Board("ELECTRO HOUSE", "neon_drive#skyline#bass_rain#pulse"));
        Scene("Ranking ELECTRO Trap", () => Board("ELECTRO Trap", "skyline#pulse#anthem#neon_drive"));
        Scene("Ranking BigRoom", () => Board("BigRoom", "anthem#bass_rain#neon_drive#skyline"));
        Scene("Notes", Notes);
        // This call is outside Main's try, so an unknown start scene ends the program with Load's
        // exception.
        Engine.Load(scene);
    }

    // one command; each but show ends with a frame, so that a scene change takes effect
    public static void Run(string line)
    {
        // Arguments are separated by single spaces. Repeated spaces produce empty words.
        string[] w = line.Trim().Split(' ');
        switch (w[0])
        {
            // A blank line produces an empty first word. It runs no frame.
            case "":
                break;
            case "show":
                Show();
                break;
            case "type":
                // The text is set in the frame's input phase, after Start and before Update.
                // Scripts therefore see the edit on that same frame. Words after the object name
                // are joined again, so the typed text may contain spaces.
                Frame(() => GameObject.Find(w[1]).GetComponent<InputField>().text = string.Join(" ", w.Skip(2)));
                break;
            case "mouse":
            case "click":
                // A click spans two frames: one with the button down, then one with it up through
                // release. Engine.Frame clears both flags after each frame, and mouse only moves
                // the pointer.
                Input.mousePosition = new Vector3(Number(w[1]), Number(w[2]), 0);
                Input.mouseDown = w[0] == "click";
                Frame();
                if (w[0] == "click")
                    Run("release");
                break;
            case "release":
                Input.mouseUp = true;
                Frame();
                break;
            case "key":
                // Names that KeyCode lacks make Enum.Parse throw, and Main reports the error.
                Input.keyDown = Enum.Parse<KeyCode>(w[1]);
                Frame();
                break;
            case "wait":
                // Seconds become 60 frames per second, rounded. "wait 0.5" gives 30 frames, and
                // "wait 0.001" gives none.
                for (int i = Mathf.RoundToInt(Number(w[1]) * 60); i > 0; i--)
                    Frame();
                break;
            default:
                // A command of the form "Type.Method arg" calls a public method on the first
                // active component whose type name matches exactly. For example,
                // "BeatManager.changeTrackChannel 0.75" calls that method with 0.75.
                string[] call = w[0].Split('.');
                var target = Engine.Find<Component>().FirstOrDefault(c => c.GetType().Name == call[0])
                    ?? throw new ArgumentException("no active " + call[0]);
                var method = target.GetType().GetMethod(call[1]) ?? throw new ArgumentException("no method " + w[0]);
                // A PointerEventData parameter gets a new event at the current mouse position.
                // Every other parameter is converted from the same single argument w[1], with the
                // invariant culture, so "0.75" becomes 0.75f. A method without parameters needs no
                // argument.
                object[] args = method.GetParameters().Select(p => p.ParameterType == typeof(PointerEventData)
                    ? new PointerEventData { position = Input.mousePosition }
                    : Convert.ChangeType(w[1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
                // The call runs in the input phase, where the EventSystem would deliver it.
                Frame(() => method.Invoke(target, args));
                break;
        }
    }

    /// <summary>
    /// Each frame is a fixed 1/60 second. Engine.Frame multiplies it by Time.timeScale, so a
    /// timeScale of 0 stops scaled time.
    /// </summary>
    static void Frame(Action input = null)
    {
        Engine.Frame(1 / 60f, input);
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Registering a name again replaces its builder. Each load prints the scene's name before its
    /// objects exist.
    /// </summary>
    static void Scene(string name, Action build)
    {
        Engine.scenes[name] = () =>
        {
            Console.WriteLine("scene: " + name);
            build();
        };
    }

    /// <summary>
    /// An object made inactive is skipped by Engine.Wake until it is active. A null parent leaves
    /// it as a root, which is where Show starts.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        var g = new GameObject(name) { activeSelf = active };
        g.transform.SetParent(parent?.transform);
        return g;
    }

    /// <summary>
    /// Each component gets an object of its own with the given name, and the component is what
    /// comes back.
    /// </summary>
    static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component, new()
    {
        return Obj(name, parent, active).AddComponent<T>();
    }

    static Text Label(string name, GameObject parent = null, bool active = true)
    {
        return Add<Text>(name, parent, active);
    }

    // placeholder art: blank, named
    static Sprite Art(string name)
    {
        return new Sprite { name = name, size = new Vector2(256, 256) };
    }

    static Sprite[] Arts(params string[] names)
    {
        return names.Select(Art).ToArray();
    }

    /// <summary>
    /// The sprite takes the object's name, so Show prints a readable name for it.
    /// </summary>
    static Image Picture(string name, GameObject parent = null, bool active = true)
    {
        var image = Add<Image>(name, parent, active);
        image.sprite = Art(name);
        return image;
    }

    /// <summary>
    /// Elements are numbered 1 and 2, so a later Pair can use i - 1 to reach the matching element
    /// of an earlier pair.
    /// </summary>
    static T[] Pair<T>(Func<int, T> make)
    {
        return new[] { make(1), make(2) };
    }

    // placeholder audio: silence with a click on each beat
    static AudioClip Clicks(string name, int bpm, float seconds)
    {
        // The sample count is truncated, and the clip is mono at Rate. The final false asks for a
        // clip that is not streamed.
        var clip = AudioClip.Create(name, (int)(seconds * Rate), 1, Rate, false);
        var data = new float[clip.samples];
        // Beats are 60 / bpm seconds apart. At 128 bpm that is 0.46875 s, or 3750 samples. Each
        // click is a 200-sample ramp from 1 toward 0, cut short at the end of the buffer.
        for (double beat = 0; beat < seconds; beat += 60.0 / bpm)
            for (int i = 0, at = (int)(beat * Rate); i < 200 && at + i < data.Length; i++)
                data[at + i] = 1 - i / 200f;
        clip.SetData(data, 0);
        return clip;
    }

    /// <summary>
    /// Builds a rectangle collider with corners listed from bottom-left around to top-left.
    /// </summary>
    static PolygonCollider2D Area(string name, float left, float bottom, float right, float top)
    {
        var area = Add<PolygonCollider2D>(name);
        area.points = new[] { new Vector2(left, bottom), new Vector2(right, bottom), new Vector2(right, top), new Vector2(left, top) };
        return area;
    }

    static void Menu()
    {
        Add<Camera>("Main Camera");
        var menu = Add<Menubutton>("Menubutton");
        // The three areas share x from -2 to 2 and are stacked with gaps between them: Play covers
        // y 0.1 to 1, Tutorial -1 to -0.1, and Ranking -2.2 to -1.2. A point can therefore lie in
        // at most one of them.
        menu.play_btn = Area("Play", -2, 0.1f, 2, 1);
        menu.tutorial_btn = Area("Tutorial", -2, -1, 2, -0.1f);
        menu.Rank_btn = Area("Ranking", -2, -2.2f, 2, -1.2f);
    }

    static void Learn()
    {
        var learn = Add<learnManager>("learnManager");
        learn.dialogs = new[] { "Hi, I am DJ Bot.", "A DJ plays one song into the next, on the beat.", "First, tap along with the beat." };
        learn.character = Picture("character");
        learn.image2 = Art("character tapping");
        learn.text = Label("dialog");
        learn.skipbutton = Add<Button>("skip");
        // Objects created inactive stay hidden until the script activates them.
        learn.tempobutton = Add<Button>("tempo", null, false);
        learn.Bpmimage = Picture("bpm", null, false);
        learn.audioSource = Add<AudioSource>("metronome");
        learn.audioSource.clip = Clicks("metronome", 128, 60);
        learn.bad = Picture("bad", null, false).gameObject;
        learn.good = Label("good", null, false);
        learn.learns = Arts("lesson decks", "lesson bpm", "lesson mix");
        learn.imagelearn = Add<Image>("lesson", null, false);
    }

    static void Group(bool ranking)
    {
        // The three pictures are named after the group scenes. The carousel also carries the
        // Animator whose "speed" Show prints.
        Add<Select_Group_Manager>("Select_Group_Manager").isranking = ranking;
        var carousel = Obj("groups");
        var groups = carousel.AddComponent<Group_Animation>();
        groups.left = Picture("ELECTRO HOUSE", carousel).gameObject;
        groups.center = Picture("ELECTRO Trap", carousel).gameObject;
        groups.right = Picture("BigRoom", carousel).gameObject;
        groups.anim = carousel.AddComponent<Animator>();
    }

    static void SongChoice()
    {
        var songs = Add<Selectsongmanager>("Selectsongmanager");
        songs.songbook = songbook;
        // Covers are textures named after each clip, which means after each chart's filename, in
        // songbook order.
        songs.cover = songfiles.Select(s => new Texture { name = s.name }).ToArray();
        // The row is built once, inactive, as the template handed to songPrefab. Its children are
        // the row's fields.
        var prefab = Obj("song", null, false);
        prefab.AddComponent<Button>();
        var row = prefab.AddComponent<Selectsong_controller>();
        row.cover = Add<RawImage>("cover", prefab);
        row.name = Label("name", prefab);
        row.author = Label("author", prefab);
        row.Bpm = Label("bpm", prefab);
        row.Select = Picture("Select", prefab);
        songs.songPrefab = prefab;
        songs.parent = (RectTransform)Obj("list").transform;
        // Builds four slots, each with a hidden mask that holds its cover.
        songs.slots = Enumerable.Range(1, 4).Select(i =>
        {
            var slot = Add<Songslotcontroller>("slot " + i);
            slot.mask = Obj("mask", slot.gameObject, false);
            slot.cover = Add<RawImage>("cover", slot.mask);
            return slot;
        }).ToArray();
        songs.playbtn = Add<Button>("play", null, false);
    }

    /// <summary>
    /// Builds an inactive object carrying a LineRenderer. Show prints active ones grouped by name.
    /// </summary>
    static GameObject Line(string name)
    {
        var line = Obj(name, null, false);
        line.AddComponent<LineRenderer>();
        return line;
    }

    /// <summary>
    /// All wiring happens inside the build action, so every field is already set when Engine.Load
    /// runs Awake and Start.
    /// </summary>
    static void Game()
    {
        Add<Camera>("Main Camera");
        var loader = Add<Songloader>("Songloader");
        loader.songbook = songbook;
        loader.songfile = songfiles;
        loader.songcover = songfiles.Select(s => Art(s.name)).ToArray();
        var score = Add<ScoreManager>("ScoreManager");
        score.scoreText = Label("score");
        score.combogauge = Picture("combo");
        score.combogauge.fillAmount = 0;
        var color = Add<ScoreColor>("ScoreColor");
        color.Colors = Arts("perfect colour", "good colour", "miss colour");
        color.Score = Picture("score colour", null, false);
        var popup = Add<Popupeffectcontroller>("Popupeffectcontroller");
        popup.scoreeffect = Arts("perfect", "good", "miss");
        popup.Popupeffect = Picture("popup", null, false);
        var cd = Add<Cdchangecontroller>("Cdchangecontroller");
        cd.nextcdpanel = Obj("next cd panel", null, false);
        cd.nextcduis = Pair(i => Obj("next cd " + i, cd.nextcdpanel));
        cd.nextcdtexts = Pair(i => Label("next cd name " + i, cd.nextcduis[i - 1]));
        var wave = Add<Wavedrawcontroller>("Wavedraw");
        wave.resolution1 = wave.resolution2 = 100;
        wave.wave1Prefab = Line("wave 1");
        wave.wave2Prefab = Line("wave 2");
        wave.waveSwapPrefab = Line("swap");
        wave.lineWidthEasy = 0.5f;
        wave.lineWidthNormal = 0.35f;
        wave.lineWidthHard = 0.25f;
        wave.swapLineWidth = 2;
        wave.lineY = new Vector2(-1, 3);
        var effect = Add<SoundEffectcontroller>("SoundEffect");
        effect.audioSource = effect.gameObject.AddComponent<AudioSource>();
        // The effect source starts silent.
        effect.audioSource.volume = 0;
        effect.effectL = Clicks("effect L", 256, 60);
        effect.effectR = Clicks("effect R", 512, 60);
        effect.activeRange = 0.5f;
        var knob = Add<KnobController>("knob");
        knob.knobRange = new Vector2(-150, 150);
        knob.SoundEffect = effect;

        var beat = Add<BeatManager>("BeatManager");
        beat.timeStep = 0.1f;
        beat.errorRange = 0.5f;
        beat.songloader = loader;
        beat.audiosources = Pair(i => Add<AudioSource>("deck " + i));
        // Deck 2 starts silent, matching trackVolumes of 1 and 0.
        beat.audiosources[1].volume = 0;
        beat.cdImage = Pair(i => Picture("cd " + i));
        // Each rotation is added to the object of the matching cd picture from the previous Pair.
        beat.cdRotations = Pair(i => beat.cdImage[i - 1].gameObject.AddComponent<CDRotation>());
        beat.cdRotations[0].speed = beat.cdRotations[1].speed = 120;
        // These covers sit under the next-cd objects, so they hide and show together with that
        // panel.
        beat.cdChangeImage = Pair(i => Picture("next cd cover " + i, cd.nextcduis[i - 1]));
        beat.bpmText = Pair(i => Label("bpm " + i));
        beat.bpmImage = Pair(i => Picture("sync sign " + i));
        beat.bpmSYNC = Art("sync");
        beat.bpmNoSYNC = Art("no sync");
        beat.channelVolumes = new[] { 1f, 1f };
        beat.trackVolumes = new[] { 1f, 0f };
        beat.trackNames = Pair(i => Label("track name " + i));
        beat.trackTimes = Pair(i => Label("track time " + i));
        beat.cdchange = cd;
        beat.playBtns = Pair(i => Add<Button>("play " + i));
        beat.plusBtns = Pair(i => Obj("plus " + i));
        beat.minusBtns = Pair(i => Obj("minus " + i));
        // Only the first change-cd control starts active.
        beat.changecdBtns = Pair(i => Obj("change cd " + i, null, i == 1));
        beat.bpmSliders = Pair(i => Add<Slider>("bpm slider " + i));
        beat.scoreColor = color;
        beat.Wavedraw = wave;
        beat.popupeffect = popup;
        beat.countdown3 = Obj("3", null, false);
        beat.countdown2 = Obj("2", null, false);
        beat.countdown1 = Obj("1", null, false);
        beat.countdownstart = Obj("start", null, false);
        beat.Finish = Obj("Finish", null, false);
        beat.pausemenu = Obj("pause menu", null, false);
    }

    static void Result()
    {
        var result = Add<ResultManager>("ResultManager");
        result.ScoreText = Label("score");
        // Five rows, each with an Image background and three labels as children.
        result.rankui = Enumerable.Range(1, 5).Select(i =>
        {
            var row = Add<RankingUI_Controller>("rank " + i);
            row.Bg = row.gameObject.AddComponent<Image>();
            row.textrank = Label("rank " + i + " place", row.gameObject);
            row.textname = Label("rank " + i + " name", row.gameObject);
            row.textscore = Label("rank " + i + " score", row.gameObject);
            return row;
        }).ToArray();
        result.Uiname = Obj("name panel");
        // "type Inputname ..." finds this field by name.
        result.Inputname = Add<InputField>("Inputname", result.Uiname);
    }

    static void Board(string group, string songs)
    {
        var board = Add<Song_Ranking_Manager>("Song_Ranking_Manager");
        board.bgsprite = Art(group);
        board.bg = Add<Image>("background");
        board.groupname = songs;
        var prefab = Obj("rank", null, false);
        prefab.AddComponent<Image>();
        var row = prefab.AddComponent<Ranking_song_uicontroller>();
        row.textrank = Label("place", prefab);
        row.textname = Label("name", prefab);
        row.textsong = Label("songs", prefab);
        row.textscore = Label("score", prefab);
        board.RankPrefab = prefab;
        board.parent = (RectTransform)Obj("list").transform;
        board.Inputname = Add<InputField>("Inputname");
        // The listener is attached here, as an inspector event would be.
        board.Inputname.onValueChanged.AddListener(board.didUpdateSearchName);
        board.searchTintColor = new Color(1, 0.8f, 0.2f);
    }

    static void Notes()
    {
        // The hit controller sits at z -10. The four notes, tagged "Note" with box colliders, sit
        // at x 0, 3, 6 and 9 and are labelled "1" to "4".
        Add<hitcontroller>("hitcontroller").transform.localPosition = new Vector3(0, 0, -10);
        for (int i = 0; i < 4; i++)
        {
            var note = Add<BeatMove>("note " + (i + 1));
            note.beatspeed = 2;
            note.note = (i + 1).ToString();
            note.gameObject.tag = "Note";
            note.gameObject.AddComponent<BoxCollider>();
            note.transform.localPosition = new Vector3(i * 3, 0, 0);
        }
    }

    // the screen: each active object with what it shows; the lines of one name show their heights in a row
    static void Show()
    {
        Console.WriteLine("-- " + Engine.scene);
        // Find returns only active objects, so inactive roots are not printed.
        foreach (var root in Engine.Find<Transform>().Where(t => t.parent == null).ToArray())
            Show(root, "");
    }

    static void Show(Transform t, string indent)
    {
        var g = t.gameObject;
        var s = new List<string>();
        var text = g.GetComponent<Text>();
        var image = g.GetComponent<Image>();
        var raw = g.GetComponent<RawImage>();
        var input = g.GetComponent<InputField>();
        var audio = g.GetComponent<AudioSource>();
        var anim = g.GetComponent<Animator>();
        if (text != null) s.Add("\"" + text.text + "\"");
        if (input != null) s.Add("input \"" + input.text + "\"");
        // Fill appears only below 1, with three decimals, so 0.5 prints as "fill 0.500". Colour
        // appears only when it is not white.
        if (image != null) s.Add("sprite " + (image.sprite?.name ?? "none") + (image.fillAmount < 1 ? string.Format(" fill {0:0.000}", image.fillAmount) : "") + (image.color.Equals(Color.white) ? "" : " colour " + image.color));
        if (raw != null) s.Add("texture " + raw.texture?.name);
        if (g.GetComponent<Selectable>() is Selectable control) s.Add(control.interactable ? "interactable" : "disabled");
        if (audio != null) s.Add(string.Format("clip {0} time {1:0.00} volume {2:0.00} pitch {3:0.00}{4}", audio.clip?.name, audio.time, audio.volume, audio.pitch, audio.isPlaying ? " playing" : ""));
        if (anim != null) s.Add(string.Format("speed {0}", anim.GetFloat("speed")));
        if (!t.localPosition.Equals(Vector3.zero)) s.Add("at " + t.localPosition);
        if (t.localEulerAngles.z != 0) s.Add(string.Format("rotation {0:0.0}", t.localEulerAngles.z));
        Console.WriteLine(indent + g.name + (s.Count > 0 ? ": " + string.Join(", ", s) : ""));
        // Inactive children are skipped. Children with a LineRenderer come last, one line per
        // name, each showing the absolute y span between positions 0 and 1. For example, y values
        // of -1 and 1.5 print "2.50".
        var children = Enumerable.Range(0, t.childCount).Select(t.GetChild).Where(c => c.gameObject.activeSelf).ToArray();
        foreach (var child in children.Where(c => c.GetComponent<LineRenderer>() == null))
            Show(child, indent + "  ");
        foreach (var lines in children.Select(c => c.GetComponent<LineRenderer>()).Where(l => l != null).GroupBy(l => l.gameObject.name))
            Console.WriteLine(indent + "  " + lines.Key + ": " + string.Join(" ", lines.Select(l => Math.Abs(l.GetPosition(1).y - l.GetPosition(0).y).ToString("0.00"))));
    }
}
