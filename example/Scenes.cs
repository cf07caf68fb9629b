// The host's part of the three scenes: Unity loads them from scene files, here each is built in
// code from the project's own classes, with blank placeholder art (sizes only).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects in code and keeps the click actions that its UI buttons are bound
/// to.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Program checks scene names against these keys, and Register hands the same builders to
    /// SceneManager, so a scene loaded mid-game is rebuilt by the same code.
    /// </summary>
    public static readonly Dictionary<string, Action> All = new Dictionary<string, Action>
    {
        ["Tunnel"] = Tunnel,
        ["PrototypeScreenScene"] = PrototypeScreenScene,
        ["Nomad"] = Nomad,
    };

    /// <summary>The UI buttons' clicks, by the button's name, as the scene binds them.</summary>
    static readonly Dictionary<string, Action> clicks = new Dictionary<string, Action>();

    public static void Register()
    {
        foreach (KeyValuePair<string, Action> scene in All)
        {
            SceneManager.Register(scene.Key, scene.Value);
        }
    }

    /// <summary>Clicks the active button of that name; false where there is none.</summary>
    public static bool Click(string name)
    {
        // Both an object found by that name and a bound action are needed; a bound button that
        // Find cannot find gives false.
        if (GameObject.Find(name) == null || !clicks.TryGetValue(name, out Action click))
        {
            return false;
        }
        // The action runs at once, between frames, not inside Engine.Frame.
        click();
        return true;
    }

    public static void Tunnel()
    {
        // Each builder clears the bindings first, so no button keeps an action from a scene built
        // earlier.
        clicks.Clear();
        foreach (string name in new[] { "SegmentPark", "SegmentParkBin", "SegmentParkTown", "SegmentTown", "SegmentTownBin",
            "SegmentTownBasketball", "SegmentCity", "SegmentCityBin", "SegmentCitySkater", "SegmentTownPark", "SegmentParkSkater" })
        {
            // Registered segments leave the scene and get no frame calls, physics or contacts.
            // They stay reachable through Resources.Load by name, and each name's ending picks its
            // obstacle in Segment.
            Resources.Register(name, Segment(name));
        }
        var music = new GameObject("Music").AddComponent<AudioSource>();
        music.clip = new AudioClip("music", 60f);
        music.volume = 0.8f;

        GameObject tunnel = Make("Tunnel", null, 0, 0);
        var tunnelBehaviour = tunnel.AddComponent<TunnelBehaviour>();
        tunnelBehaviour.segments = new List<GameObject>();
        tunnelBehaviour.initialSegmentSpeed = 5f;
        // This pickup sound and Granny's own source both go to the SFX slider below.
        var pickupSound = tunnel.AddComponent<AudioSource>();
        pickupSound.clip = new AudioClip("pickup", 0.5f);
        GameObject granny = Make("Granny", tunnel, -1, 1);
        granny.tag = "Player";
        granny.AddComponent<GrannyBehaviour>().grannyAudioClips = Clips();
        AudioSource grannySound = Runner(granny);

        GameObject canvas = Make("Canvas", null, 0, 0, typeof(RectTransform));
        // The active flags set what shows at start. In the menu, only UIMenu, ButtonStartGame,
        // BlurBackground and ButtonSoundMenu show; on the canvas, TextPlayerBestScore and
        // ImagePlayerScoreSplash show.
        GameObject menu = Ui("UIMenu", canvas, true);
        tunnelBehaviour.uiMenu = menu;
        Ui("ButtonPause", menu, false);
        var splash = Ui("TextPlayerScore", menu, false, typeof(Text), typeof(TextSplashBehaviour)).GetComponent<TextSplashBehaviour>();
        splash.scaleSpeed = 2f;
        splash.scaleDelay = 0.2f;
        tunnelBehaviour.textPlayerScore = splash.GetComponent<Text>();
        var wobble = Ui("ButtonStartGame", menu, true, typeof(ButtonBehaviour)).GetComponent<ButtonBehaviour>();
        // The chained assignments give the scale and rotate delays the same range, 0.5 to 1
        // second.
        wobble.scaleDelayTimeMin = wobble.rotateDelayTimeMin = 0.5f;
        wobble.scaleDelayTimeMax = wobble.rotateDelayTimeMax = 1f;
        wobble.scaleSpeedMin = 0.1f;
        wobble.scaleSpeedMax = 0.2f;
        wobble.rotateSpeedMin = 5f;
        wobble.rotateSpeedMax = 10f;
        Ui("BlurBackground", menu, true);
        Ui("ButtonMusic", menu, false);
        Ui("ButtonSFX", menu, false);
        Ui("ButtonSoundMenu", menu, true);
        Ui("ImageSlidersMenu", menu, false);
        SliderBehaviour musicSlider = VolumeSlider(menu, "SliderMusicVolume", music);
        SliderBehaviour sfxSlider = VolumeSlider(menu, "SliderSFX", pickupSound, grannySound);
        Ui("GameOver", menu, false);
        Ui("PauseGame", menu, false);
        tunnelBehaviour.textPlayerBestScore = Label(canvas, "TextPlayerBestScore", "", true);
        tunnelBehaviour.textStartThree = Label(canvas, "TextStartThree", "3", false);
        tunnelBehaviour.textStartTwo = Label(canvas, "TextStartTwo", "2", false);
        tunnelBehaviour.textStartOne = Label(canvas, "TextStartOne", "1", false);
        tunnelBehaviour.textStartGo = Label(canvas, "TextStartGo", "Go!", false);
        tunnelBehaviour.imageInstructions = Ui("ImageInstructions", canvas, false, typeof(Image)).GetComponent<Image>();
        tunnelBehaviour.imagePlayerScoreSplash = Ui("ImagePlayerScoreSplash", canvas, true, typeof(Image)).GetComponent<Image>();
        // Alpha 0 keeps the active splash image fully transparent.
        tunnelBehaviour.imagePlayerScoreSplash.color = new Color(1, 1, 1, 0);

        // The four cloud rows sit at local y 0 to 3, above a background at y 5.
        var clouds = Make("Background", null, 0, 5).AddComponent<DynamicBGDBehaviour>();
        clouds.frontNearClouds = Clouds(clouds.gameObject, "FrontNearCloud", 0);
        clouds.frontMidClouds = Clouds(clouds.gameObject, "FrontMidCloud", 1);
        clouds.frontFarClouds = Clouds(clouds.gameObject, "FrontFarCloud", 2);
        clouds.behindClouds = Clouds(clouds.gameObject, "BehindCloud", 3);

        clicks["ButtonStartGame"] = tunnelBehaviour.StartGame;
        clicks["ButtonPause"] = tunnelBehaviour.PauseGame;
        // GameOver and PauseGame share one action, which returns to the menu.
        clicks["GameOver"] = clicks["PauseGame"] = tunnelBehaviour.MenuGame;
        clicks["ButtonMusic"] = musicSlider.OnClick;
        clicks["ButtonSFX"] = sfxSlider.OnClick;
    }

    /// <summary>A track segment 10 wide: a trigger box, a Platform to run on, a pickup reached
    /// running and one reached only by jumping, and the obstacle that its name tells of.</summary>
    static GameObject Segment(string name)
    {
        var segment = new GameObject(name);
        // The segment's own 10 by 10 box is a trigger, so a falling body never lands on it;
        // overlaps with it send only trigger messages.
        Collider<BoxCollider2D>(segment, 10, 10, true);
        // The platform at local y -3 is 1 tall, so its top is at -2.5. It has no body of its own,
        // so a falling body lands on it.
        Collider<BoxCollider2D>(Make("Platform", segment, 0, -3), 10, 1);
        GameObject collectables = Make("Collectables", segment, 0, 0);
        Pickup(collectables, -2, -1.5f);
        Pickup(collectables, 0, 0.5f);
        // The checks go by suffix: SegmentParkBin gets a bin, SegmentTownBasketball a ball, and
        // SegmentCitySkater and SegmentParkSkater a skater. Names such as SegmentTownPark get
        // none.
        if (name.EndsWith("Bin"))
        {
            // The bin is 1 tall at local y -2, so it spans -2.5 to -1.5 and stands on the platform
            // top. It has no body, so runners can also land on it.
            Collider<BoxCollider2D>(Make("Bin", segment, 0, -2), 0.8f, 1);
        }
        if (name.EndsWith("Basketball"))
        {
            var ball = Obstacle(segment, "Basketball", 0, 0.6f).AddComponent<obst_basketBall>();
            // Sets the behaviour's private reference to its segment, which no public field offers.
            SetField(ball, "SegmentBasketball", segment);
        }
        if (name.EndsWith("Skater"))
        {
            var skater = Obstacle(segment, "Skater", -2.4f, 1f).AddComponent<obst_skater>();
            SetField(skater, "SegmentSkater", segment);
        }
        return segment;
    }

    static GameObject Obstacle(GameObject segment, string name, float y, float width)
    {
        GameObject obstacle = Make(name, segment, 0, y);
        Collider<BoxCollider2D>(obstacle, width, 0.6f);
        // Being kinematic keeps gravity and velocity off it. As a bodied collider it is not ground
        // to land on, and its overlaps still send enter messages.
        Body(obstacle, 1f, 0f).isKinematic = true;
        return obstacle;
    }

    static void Pickup(GameObject collectables, float x, float y)
    {
        GameObject pickup = Make("Pickup", collectables, x, y);
        // Because it is a trigger, the pickup and whatever touches it get OnTriggerEnter2D rather
        // than OnCollisionEnter2D.
        Collider<BoxCollider2D>(pickup, 0.5f, 0.5f, true);
        var collectable = pickup.AddComponent<CollectableBehaviour>();
        collectable.jumpingDelayTimeMin = collectable.rotateDelayTimeMin = 0.4f;
        collectable.jumpingDelayTimeMax = collectable.rotateDelayTimeMax = 0.8f;
        collectable.jumpingSpeedMin = 0.2f;
        collectable.jumpingSpeedMax = 0.4f;
        collectable.rotateSpeedMin = 10f;
        collectable.rotateSpeedMax = 30f;
    }

    static SliderBehaviour VolumeSlider(GameObject menu, string name, params AudioSource[] sources)
    {
        var slider = Ui(name, menu, false, typeof(Slider), typeof(SliderBehaviour)).GetComponent<SliderBehaviour>();
        // The slider keeps the whole params array, whether it holds one source or several.
        slider.audioSources = sources;
        return slider;
    }

    static Text Label(GameObject canvas, string name, string text, bool active)
    {
        var component = Ui(name, canvas, active, typeof(Text)).GetComponent<Text>();
        component.text = text;
        return component;
    }

    static GameObject[] Clouds(GameObject background, string name, float y) => Enumerable.Range(0, 4).Select(i =>
    {
        // Clouds 10 wide at x -15, -5, 5 and 15 tile the span from -20 to 20 without gaps.
        GameObject cloud = Make(name + i, background, -15 + 10 * i, y);
        cloud.AddComponent<SpriteRenderer>().size = new Vector2(10, 3);
        return cloud;
    }).ToArray();

    public static void PrototypeScreenScene()
    {
        clicks.Clear();
        var controller = Make("Platformer", null, 0, 0).AddComponent<PrototypeScreenController>();
        controller.speedMultiplier = 4f;
        // Eight grounds sit at x 0 to 70, 10 apart.
        controller.segments = Enumerable.Range(0, 8).Select(i => Make("Ground" + i, null, 10 * i, 0)).ToArray();
        foreach (GameObject ground in controller.segments)
        {
            // Offset -2.5 with height 2 puts each ground's top at y -1.5. Granny at y -0.7 is 1.6
            // tall, so her feet are at -1.5 and she starts standing.
            Collider<BoxCollider2D>(ground, 10, 2).offset = new Vector2(0, -2.5f);
        }
        // The football is 0.5 tall at local y -1.25, so it rests on the ground top at -1.5.
        Rolling(controller.segments[3], "FootballPrefab", 5f, -1.25f, 0.5f).AddComponent<PrototypeScreenFootball>();
        Rolling(controller.segments[5], "Skater", 4.5f, -1.5f, 0.8f).AddComponent<PrototypeScreenSkater>();

        GameObject granny = Make("Granny", null, 0, -0.7f);
        controller.player = granny;
        granny.AddComponent<PrototypeScreenGranny>();
        granny.AddComponent<Animator>();
        granny.AddComponent<SpriteRenderer>().size = new Vector2(0.8f, 1.6f);
        Collider<BoxCollider2D>(granny, 0.8f, 1.6f);
        Body(granny, 110f, 2f);
        Make("Particles", granny, 0.5f, 0, typeof(ParticleSystem));
        foreach (string name in new[] { "DeadGranny", "Kolyaska" })
        {
            GameObject piece = Make(name, granny, 0, 0);
            // The piece stays inactive until needed, and inactive objects get no calls, physics or
            // contacts.
            piece.SetActive(false);
            Collider<BoxCollider2D>(piece, 0.6f, 0.6f);
            Body(piece, 1f, 1f);
        }

        // The bird hangs 3 above its pivot at (2, 3).
        GameObject bird = Make("Bird", Make("BirdPivot", null, 2, 3), 0, 3);
        bird.AddComponent<PrototypeScreenBird>();
        Collider<BoxCollider2D>(bird, 0.5f, 0.5f);
        // The bin at y -1 is 1 tall, so it stands exactly on the ground top at -1.5.
        GameObject bin = Make("Bin", null, 20, -1);
        Collider<BoxCollider2D>(bin, 0.8f, 1);
        Body(bin, 1f, 0f).isKinematic = true;
        bin.AddComponent<obst_bin>();
        // The spawner's obstacle list holds this one bin.
        Make("Spawner", null, 0, 0).AddComponent<obst_spawner>().obstacles = new[] { bin };
    }

    /// <summary>A hidden obstacle that the prototype's scroller pushes along its segment.</summary>
    static GameObject Rolling(GameObject segment, string name, float x, float y, float size)
    {
        GameObject rolling = Make(name, segment, x, y);
        // The renderer is disabled, so Show reports the sprite as hidden.
        rolling.AddComponent<SpriteRenderer>().enabled = false;
        Collider<BoxCollider2D>(rolling, size, size);
        // Gravity scale 0 keeps it from falling, while its velocity still moves it.
        Body(rolling, 1f, 0f);
        return rolling;
    }

    public static void Nomad()
    {
        clicks.Clear();
        // The platform is 40 wide with its top at y 0. The Nomad at y 1 is 1.6 tall, so it starts
        // 0.2 above the platform and drops onto it in the first frames.
        Collider<BoxCollider2D>(Make("Platform", null, 0, -0.5f), 40, 1);
        GameObject nomad = Make("Nomad", null, 0, 1);
        var nomadBehaviour = nomad.AddComponent<NomadBehaviour>();
        nomadBehaviour.nomadAudioClips = Clips();
        Runner(nomad);
        // The totem is 1 tall at y 0.5, so it stands on the platform top.
        GameObject totem = Make("TotemBuff", null, 20, 0.5f);
        Collider<BoxCollider2D>(totem, 1, 1);
        Body(totem, 1f, 0f).isKinematic = true;
        totem.AddComponent<obst_bin>();
        // Run and Reset are bare objects, present only so Click finds them by name.
        Make("Run", null, 0, 0, typeof(RectTransform));
        Make("Reset", null, 0, 0, typeof(RectTransform));
        clicks["Run"] = nomadBehaviour.NomadRun;
        clicks["Reset"] = nomadBehaviour.NomadReset;
    }

    /// <summary>
    /// There are always two clips, jump first and die second.
    /// </summary>
    static AudioClip[] Clips() => new[] { new AudioClip("jump", 0.5f), new AudioClip("die", 1f) };

    /// <summary>The parts that GrannyBehaviour and NomadBehaviour read; mass and gravity such that
    /// a jump of 1250 rises about 2.5 and lands within about a second.</summary>
    static AudioSource Runner(GameObject runner)
    {
        runner.AddComponent<SpriteRenderer>().size = new Vector2(0.8f, 1.6f);
        runner.AddComponent<Animator>();
        // With mass 125, an impulse of 1250 gives an upward speed of 10. Gravity scale 2 pulls at
        // 19.62 per second, so the rise is 10² / 39.24 ≈ 2.55 and the apex comes at about 0.51 s.
        Body(runner, 125f, 2f);
        Collider<CapsuleCollider2D>(runner, 0.8f, 1.6f);
        // Both runners get a particle child named GrannyGun at local x 0.5.
        Make("GrannyGun", runner, 0.5f, 0, typeof(ParticleSystem));
        return runner.AddComponent<AudioSource>();
    }

    static GameObject Make(string name, GameObject parent, float x, float y, params Type[] types)
    {
        // The given component types are added at creation, and position z stays 0.
        var made = new GameObject(name, types);
        // A null parent leaves the object at the root.
        made.transform.SetParent(parent?.transform);
        made.transform.localPosition = new Vector3(x, y);
        return made;
    }

    static GameObject Ui(string name, GameObject parent, bool active, params Type[] types)
    {
        // RectTransform is always appended, so every UI object gets one, whatever types are given.
        GameObject ui = Make(name, parent, 0, 0, types.Append(typeof(RectTransform)).ToArray());
        // The flag is set after creation, so objects made with active false start hidden.
        ui.SetActive(active);
        return ui;
    }

    static T Collider<T>(GameObject owner, float width, float height, bool trigger = false) where T : Collider2D, new()
    {
        var collider = owner.AddComponent<T>();
        collider.size = new Vector2(width, height);
        // Box and capsule share this size; trigger defaults to false, which makes a solid
        // collider.
        collider.isTrigger = trigger;
        return collider;
    }

    static Rigidbody2D Body(GameObject owner, float mass, float gravityScale)
    {
        var body = owner.AddComponent<Rigidbody2D>();
        body.mass = mass;
        body.gravityScale = gravityScale;
        return body;
    }

    /// <summary>Sets a [SerializeField] private field, as the scene file would.</summary>
    static void SetField(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
