// The start: the host's part of the game. It builds in code the scenes that the scripts expect
// (there are no scene files), registers them, loads Menu or the scene named by the first argument
// (the second one is Benchmark03's SpawnType), then runs frames from typed input, a line at a time,
// until the input ends or the game quits.
using System;
using System.Linq;
using TMPro;
using TMPro.Examples;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Runs the game from a console with no scene files: each scene is a builder method registered in
/// the static constructor, and SceneManager.LoadScene only records a name, which the next
/// Engine.Frame turns into destroying the old roots and calling that builder. Main loads the first
/// scene, then hands each input line to Command until the input ends or quit is set. A command sets
/// input state, calls a script's public method by reflection, advances frames or prints the active
/// hierarchy. Most commands end with Frame, which runs a second frame after a builder ran so that
/// the new scripts get Awake and Start. The builders share one inactive Prefabs root that holds the
/// templates.
/// </summary>
public static class Program
{
    /// <summary>
    /// Set by Main from the second argument and read by BuildBenchmark each time Benchmark03 is
    /// built, so every later load of that scene reuses it.
    /// </summary>
    public static int benchmarkSpawnType;
    /// <summary>
    /// The shared inactive root for templates; after a scene load it may hold a destroyed root,
    /// which Prefab handles.
    /// </summary>
    static GameObject prefabs;
    /// <summary>
    /// quit ends Main's loop once the quitting event fires; Frame clears built and a builder's
    /// wrapper sets it, so it tells whether the frame just run loaded a scene.
    /// </summary>
    static bool quit, built;

    static Program()
    {
        Register("Menu", BuildMenu);
        Register("Game", BuildGame);
        Register("Benchmark03", BuildBenchmark);
        Application.quitting += () => quit = true;
    }

    /// <summary>
    /// Running the builder also sets built; registering the same name again replaces the builder
    /// instead of throwing.
    /// </summary>
    static void Register(string scene, Action build) => SceneManager.scenes[scene] = () =>
    {
        build();
        built = true;
    };

    // One frame; when it loaded a scene, one more, so that the new scripts start before the next input.
    static void Frame()
    {
        // Cleared first so that a flag left from an earlier load cannot cause an extra frame.
        built = false;
        Engine.Frame();
        if (built)
        {
            // A builder only runs at the end of a frame, after every Start and Update, so without
            // this frame a command such as show would see the new scene before its scripts
            // started.
            Engine.Frame();
        }
    }

    public static void Main(string[] args)
    {
        // A second argument that is not an integer makes int.Parse throw before any scene loads.
        benchmarkSpawnType = args.Length > 1 ? int.Parse(args[1]) : 0;
        Load(args.Length > 0 ? args[0] : "Menu");
        string line;
        // quit is checked before ReadLine, so no further line is consumed once the game has quit.
        while (!quit && (line = Console.ReadLine()) != null)
        {
            Command(line);
        }
    }

    public static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Frame();
    }

    /// <summary>One typed line: a button tap, a key, the finger, some frames, or show.</summary>
    public static void Command(string line)
    {
        // Runs of spaces collapse, so "  frames   3 " gives two words; a blank line returns at
        // once without running a frame.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        switch (words[0])
        {
            case "frames":
                // Calls Engine.Frame directly, so a scene loaded during these frames gets no extra
                // frame and no closing Frame follows; "frames 3" advances exactly three frames,
                // and a missing or non-numeric count throws.
                for (int i = 0; i < int.Parse(words[1]); i++)
                {
                    Engine.Frame();
                }
                return;
            case "show":
                // The inactive Prefabs root is left out because FindObjectsOfType keeps only
                // active objects; no frame runs.
                foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
                {
                    Show(root, "");
                }
                return;
            case "key":
                // Engine.Frame clears keyPressed at its end, so the key lasts one frame; an
                // unknown or wrongly cased name makes Enum.Parse throw.
                Input.keyPressed = Enum.Parse<KeyCode>(words[1]);
                break;
            case "mouse":
                // "mouse down" sets both flags, "mouse move" clears only the one-frame
                // fingerPressed and keeps fingerDown, and any other word, such as up, clears both;
                // fingerDown therefore holds until the next up.
                Input.fingerPressed = words[1] == "down";
                if (words[1] != "move")
                {
                    Input.fingerDown = Input.fingerPressed;
                }
                // The position changes only when both coordinates are given: "mouse down 120 40"
                // moves it to (120, 40, 0), while "mouse up" leaves it as it was.
                if (words.Length > 3)
                {
                    Input.mousePosition = new Vector3(float.Parse(words[2]), float.Parse(words[3]), 0);
                }
                break;
            default:
                // Any other first word names a Type.Method button; "Type.Method 2" passes 2, and a
                // second word that is not an integer throws.
                Tap(words[0], words.Length > 1 ? int.Parse(words[1]) : null);
                break;
        }
        // Every command except frames and show ends here, even a tap that found no button, so the
        // scripts see the input set above in this frame.
        Frame();
    }

    // A tap on the UI button wired to that public method of the active script of that type.
    static void Tap(string button, int? argument)
    {
        string[] names = button.Split('.');
        // Compares the class name without its namespace and takes the first enabled script on an
        // active object; it never tries another script of that name when this one lacks the
        // method.
        MonoBehaviour script = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(s => s.enabled && s.GetType().Name == names[0]);
        // Fails with a message when the name has other than exactly one dot, when no script
        // matches, when the method is not public, or when its parameter count differs (one when an
        // argument was typed, none otherwise).
        if (script == null || names.Length != 2 || script.GetType().GetMethod(names[1])?.GetParameters().Length != (argument == null ? 0 : 1))
        {
            Console.WriteLine("No button for " + button);
            return;
        }
        // Send looks the method up again and passes the boxed integer, or null when there is none.
        Engine.Send(script, names[1], argument);
    }

    static void Show(Transform t, string indent)
    {
        // An inactive object hides its whole subtree.
        if (!t.gameObject.activeSelf)
        {
            return;
        }
        // Text counts even when disabled, TextMeshPro and SpriteRenderer only when enabled, and an
        // Image adds its fill as a percent when below full, so fillAmount 0.25 adds " 25%"; nulls
        // and empty strings drop out.
        string shows = string.Join(" ", new[]
        {
            t.GetComponent<Text>()?.text,
            t.GetComponent<TextMeshPro>() is { enabled: true } label ? label.text : null,
            t.GetComponent<TextMesh>()?.text,
            t.GetComponent<SpriteRenderer>() is { enabled: true } sprite ? sprite.sprite?.name : null,
            t.GetComponent<Image>() is Image image ? image.sprite?.name + (image.fillAmount < 1 ? $" {image.fillAmount:0%}" : "") : null,
        }.Where(s => !string.IsNullOrEmpty(s)));
        // The third format section prints values that round to zero as 0, so -0.004 shows 0 and
        // 1.234 shows 1.23; line breaks become spaces to keep one line per object.
        Console.WriteLine($"{indent}{t.name} ({t.position.x:0.##;-0.##;0}, {t.position.y:0.##;-0.##;0}) {shows.Replace("\n", " ")}");
        for (int i = 0; i < t.childCount; i++)
        {
            Show(t.GetChild(i), indent + "  ");
        }
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        // The new object starts at the world origin and the parent setter keeps the world
        // position, so under a parent at (2, 1) it stays at (0, 0) with a local offset of (-2,
        // -1).
        child.transform.parent = parent.transform;
        return child;
    }

    static Text Label(GameObject parent, string name, string text = "")
    {
        Text label = Child(parent, name).AddComponent<Text>();
        // Empty by default, which Show leaves out.
        label.text = text;
        return label;
    }

    // Prefabs wait under an inactive root of the scene, so only their copies run.
    static GameObject Prefab(string name)
    {
        // A scene load destroys the Prefabs root because it is not kept; the field still holds it,
        // but Object's operator makes it compare equal to null, so the next builder makes a new
        // inactive root.
        if (prefabs == null)
        {
            prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
        }
        // Children of the inactive root never run, but Instantiate copies only this child, with no
        // parent and with its own activeSelf, so the copies are active.
        return Child(prefabs, name);
    }

    static GameObject Music()
    {
        // Each call makes a new template, so each scene gets its own.
        GameObject music = Prefab("BackgroundMusic");
        music.AddComponent<AudioSource>();
        return music;
    }

    static void BuildMenu()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        Menu menu = camera.AddComponent<Menu>();
        camera.AddComponent<Purchaser>();
        GameObject canvas = new GameObject("Canvas");
        // The lines below attach parts by these indices: 0 is MainScreen, 1 is ShipsScreen and 3
        // is RewardScreen.
        menu.screens = new[] { "MainScreen", "ShipsScreen", "ShopScreen", "RewardScreen" }.Select(name => Child(canvas, name)).ToArray();
        menu.moneyText = Label(menu.screens[0], "Money");
        menu.hScoreText = Label(menu.screens[0], "HighScore");
        menu.soundOn = Resources.Load<Sprite>("soundOn");
        menu.soundOff = Resources.Load<Sprite>("soundOff");
        menu.soundOnOffImage = Child(menu.screens[0], "SoundBtn").AddComponent<Image>();
        menu.spaceshipsParent = Child(menu.screens[1], "Spaceships");
        menu.spaceshipMoneys = new[] { 0, 100, 250, 500 };
        // One child per price, so Spaceship0 to Spaceship3 line up with spaceshipMoneys.
        for (int i = 0; i < menu.spaceshipMoneys.Length; i++)
        {
            Child(menu.spaceshipsParent, "Spaceship" + i).AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("spaceship" + i + "Body");
        }
        menu.buyBtn = Child(menu.screens[1], "BuyBtn");
        Label(menu.buyBtn, "Label");
        menu.selectBtn = Child(menu.screens[1], "SelectBtn");
        Label(menu.selectBtn, "Label", "SELECT");
        Label(Child(menu.screens[3], "Panel"), "Message");
        menu.backgroundMusicPrefab = Music();
    }

    static GameObject Ship(GameObject parent)
    {
        GameObject ship = Child(parent, "Spaceship");
        // Layer 8 is the layer that BuildGame tells the physics to ignore against itself.
        ship.layer = 8;
        ship.AddComponent<SpaceshipChild>().rotationSpeed = 120;
        ship.AddComponent<SpriteRenderer>();
        // The body makes the ship the one that is pushed out of solid colliders that have no body,
        // such as planets.
        ship.AddComponent<Rigidbody2D>();
        // The physics treats this as a 0.5 by 0.5 box.
        ship.AddComponent<CapsuleCollider2D>().size = new Vector2(0.5f, 0.5f);
        ship.AddComponent<ParticleSystem>();
        Child(ship, "Line").AddComponent<TextMeshPro>();
        GameObject sparks = Child(ship, "Sparks");
        sparks.AddComponent<ParticleSystem>();
        // Sparks and Shield start inactive, and Copy keeps them so in instantiated ships.
        sparks.SetActive(false);
        GameObject shield = Child(ship, "Shield");
        shield.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("shield");
        shield.SetActive(false);
        return ship;
    }

    static GameObject Pickup(string name, int layer)
    {
        GameObject pickup = Prefab(name);
        pickup.layer = layer;
        // A trigger only sends OnTriggerEnter2D when it overlaps and is never pushed.
        BoxCollider2D trigger = pickup.AddComponent<BoxCollider2D>();
        trigger.size = new Vector2(0.5f, 0.5f);
        trigger.isTrigger = true;
        return pickup;
    }

    static void BuildGame()
    {
        // The project's layer settings: the ships of the fleet do not hit each other.
        Physics2D.IgnoreLayerCollision(8, 8, true);
        GameObject fleet = new GameObject("Spaceships");
        SpaceshipMain main = fleet.AddComponent<SpaceshipMain>();
        fleet.AddComponent<AudioSource>();
        GameObject leader = Ship(fleet);
        // Set after parenting; the fleet root is at the origin, so the local and world positions
        // are both (0, -3).
        leader.transform.position = new Vector2(0, -3);
        main.childSpaceships = new System.Collections.Generic.List<GameObject> { leader };
        // The template is the Spaceship child of an inactive Ships object, not Ships itself.
        main.spaceshipPrefab = Ship(Prefab("Ships"));
        main.speed = 3;
        main.minYDistance = 0.5f;
        main.backgroundMusicPrefab = Music();
        main.destroyClip = Resources.Load<AudioClip>("destroy");
        main.magnetClip = Resources.Load<AudioClip>("magnet");
        main.shieldClip = Resources.Load<AudioClip>("shield");

        GameObject camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
        camera.AddComponent<CameraFollow>().target = leader.transform;
        SpawnPlanets spawner = camera.AddComponent<SpawnPlanets>();
        spawner.spaceShip = leader;
        spawner.planets = Enumerable.Range(0, 5).Select(i => Resources.Load<Sprite>("planet" + i)).ToArray();
        spawner.specialEffects = new[] { "magnet", "shield", "explode" }.Select(Resources.Load<Sprite>).ToArray();
        GameObject background = Child(camera, "Background");
        background.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>("space");
        background.AddComponent<ScrollBackground>().scrollSpeed = 0.1f;

        GameObject planet = Prefab("planet");
        // A planet gets a solid 1 by 1 box and no body, so a ship that overlaps one is pushed back
        // along the shorter axis and both get collision messages.
        planet.layer = 10;
        planet.AddComponent<Planet>().destroyClip = Resources.Load<AudioClip>("explosion");
        planet.AddComponent<SpriteRenderer>();
        planet.AddComponent<BoxCollider2D>();
        planet.AddComponent<Animator>().enabled = false;
        planet.AddComponent<AudioSource>();
        Child(planet, "Health").AddComponent<TextMeshPro>();
        spawner.planetPrefab = planet;
        spawner.extraPartPrefab = Pickup("ExtraPart", 9);
        spawner.extraPartPrefab.tag = "ExtraPart";
        spawner.extraPartPrefab.AddComponent<ExtraPart>();
        Child(spawner.extraPartPrefab, "Number").AddComponent<TextMeshPro>();
        spawner.specialPrefab = Pickup("Special", 0);
        Child(spawner.specialPrefab, "Glow");
        Child(spawner.specialPrefab, "Icon").AddComponent<SpriteRenderer>();

        GameObject canvas = new GameObject("Canvas");
        main.gameUI = Child(canvas, "GameUI");
        main.scoreText = Label(main.gameUI, "Score", "0");
        main.shieldImg = Child(main.gameUI, "MagnetTimer").AddComponent<Image>();
        main.shieldImg.sprite = Resources.Load<Sprite>("magnet");
        // Labels in the order Magnets, Bombs, Shields.
        main.extrasText = new[] { "Magnets", "Bombs", "Shields" }.Select(name => Label(main.gameUI, name)).ToArray();
        main.gameoverUI = Child(canvas, "GameOverUI");
        // These buttons are only labels that show prints; a tap is a typed Type.Method command,
        // not a hit on them.
        Label(main.gameoverUI, "Title", "GAME OVER");
        Label(main.gameoverUI, "RestartBtn", "RESTART");
        Label(main.gameoverUI, "MenuBtn", "MENU");
        Label(main.gameoverUI, "HighScore");
        Label(main.gameoverUI, "Score");
    }

    static void BuildBenchmark()
    {
        Benchmark03 benchmark = new GameObject("Benchmark03").AddComponent<Benchmark03>();
        // Copied from the command-line value each time the scene is built.
        benchmark.SpawnType = benchmarkSpawnType;
        benchmark.TheFont = Resources.Load<Font>("Arial");
        benchmark.TheFont.material = Resources.Load<Material>("Arial Material");
    }
}
