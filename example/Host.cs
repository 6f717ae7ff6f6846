// The engine's part: builds each scene's objects as the scene holds them, runs the frames and
// passes the player's input in, one command a line from standard input (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Set by Begin and read only when the Splash scene is built, where it becomes the splash
    /// script's api_moregame.
    /// </summary>
    static string moreGames;
    // The panels, locks and texts whose showing the state line reports.
    static readonly List<GameObject> panels = new List<GameObject>();

    static void Main()
    {
        // The local more-games server lives for the whole session; its url ends in a slash, so the
        // query path below is appended straight to it.
        using var server = new MoreGameServer(MoreGameServer.FreePort());
        Console.WriteLine(Begin(server.url + "index.php?index=info"));
        // Reads one command per line until standard input ends, and answers each with a single
        // state line or an error line.
        for (string line; (line = Console.ReadLine()) != null;)
            Console.WriteLine(Do(line));
    }

    // Starts at the splash scene, which asks the more-games server at that address.
    public static string Begin(string moreGamesAddress)
    {
        // Invariant culture lets float.Parse read 0.1 and makes the state line print dots,
        // whatever the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        moreGames = moreGamesAddress;
        // Clears routines, queued actions, held keys and the time scale left by an earlier
        // session; PlayerPrefs are not cleared here.
        Engine.Reset();
        Engine.Build = Build;
        // Index 0 names Splash; LoadScene only marks it pending, so the Frame below builds it
        // through the Build hook set above and runs its first Awake and Start.
        SceneManager.LoadScene(0);
        Engine.Frame();
        return State();
    }

    public static string Do(string command)
    {
        // Appending an empty word means word[0] exists even for a blank line, which then falls to
        // the default case; wait 0.1 becomes [wait, 0.1, ""]. A missing number reaches float.Parse
        // as that empty word or as an index past the end, and the catch below reports either
        // exception.
        var word = command.Split(' ', StringSplitOptions.RemoveEmptyEntries).Append("").ToArray();
        try
        {
            switch (word[0])
            {
                // Runs seconds / 0.02 frames, rounded: wait 0.1 is 5 frames and wait 5.9 is 295.
                case "wait": Engine.Run(float.Parse(word[1])); break;
                // The key stays held for every frame of the run, but GetKeyDown is true only in
                // the first, because each frame end clears it; Release then puts it in the up set
                // for the next frame.
                case "key": Input.Press(Enum.Parse<KeyCode>(word[1])); Engine.Run(float.Parse(word[2])); Input.Release(); break;
                // Moves the first active bike directly; with no bike, as outside a level, Find
                // gives null and the catch below reports the exception.
                case "move": Find<Player_Move_Script>().transform.position = new Vector3(float.Parse(word[1]), float.Parse(word[2]), 0); break;
                // Runs one frame so the scripts that got the message, button or call can react; a
                // scene load started there is handled after the switch.
                case "touch": Touch(word[1]); Engine.Frame(); break;
                case "click": Click(word[1], word[2]); Engine.Frame(); break;
                default: return "unknown command: " + command;
            }
        }
        catch (Exception e)
        {
            // GetBaseException unwraps the TargetInvocationException from the reflection call in
            // Click, so the script's own message is shown.
            return "can't do that here: " + e.GetBaseException().Message;
        }
        // A load requested in the last frame only set a pending scene and emptied the object list.
        // One more frame builds that scene, so the state line names the new scene instead of an
        // empty old one.
        if (Engine.loading)
            Engine.Frame();
        return State();
    }

    /// <summary>
    /// Only the object's own active flag counts; a disabled component on an active object is still
    /// returned, while components on inactive bikes are skipped.
    /// </summary>
    public static IEnumerable<T> All<T>() => Engine.objects.Where(o => o.activeSelf).SelectMany(o => o.GetComponents<T>());
    public static T Find<T>() => All<T>().FirstOrDefault();
    /// <summary>
    /// Finds active and inactive objects alike in the current scene, and throws when no object has
    /// the name, which Do reports as an error.
    /// </summary>
    public static GameObject Named(string name) => Engine.objects.First(o => o.name == name);

    // A scene button: one wired to a script's public method, or a Button whose listeners a script added.
    static void Click(string target, string arg)
    {
        // Without a dot, the target is an object name whose Button listeners are run; with one, as
        // in Load_Level_Script.Load_Level, it names a script type and a method.
        var name = target.Split('.');
        if (name.Length == 1)
        {
            Named(target).GetComponent<Button>().onClick.Invoke();
            return;
        }
        // Takes the first active script with exactly that type name; GetMethod with no flags sees
        // public methods only.
        var script = All<MonoBehaviour>().First(b => b.GetType().Name == name[0]);
        var method = script.GetType().GetMethod(name[1]);
        // Only the first parameter is looked at: an int is parsed from arg (Load_Level 4 passes
        // 4), any other type gets the object named arg (Rate Rate_pn passes that panel), and a
        // method with no parameters gets no arguments.
        var type = method.GetParameters().FirstOrDefault()?.ParameterType;
        method.Invoke(script, type == null ? null : new[] { type == typeof(int) ? int.Parse(arg) : (object)Named(arg) });
    }

    // The chosen bike enters the finish trigger, or the rider's head hits the ground.
    static void Touch(string what)
    {
        // Works through the active bike, so a touch concerns the bike the level left active.
        var bike = Find<Player_Move_Script>();
        // Win hands the bike the Win object's collider as a trigger; any other name reaches the
        // head of that same bike, matched through its Body_Hinge, as a collision with the named
        // object, for example Ground.
        if (what == "Win")
            bike.gameObject.SendMessage("OnTriggerEnter2D", Named(what).GetComponent<Collider2D>());
        else
            All<Head_Rider_Script>().First(h => h.Body_Hinge == bike.Body_Rider).gameObject
                .SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = Named(what) });
    }

    static string State()
    {
        string Join<T>(IEnumerable<T> items) => "[" + string.Join(",", items) + "]";
        // shown lists the Panel-made objects now active, in build order; icons lists each active
        // Image that has a sprite, by sprite name; muted is true if any active AudioSource is
        // muted; keys never set read as 0.
        var state = $"scene={Engine.scene} timeScale={Time.timeScale} shown={Join(panels.Where(p => p.activeSelf).Select(p => p.name))}"
            + $" icons={Join(All<Image>().Where(i => i.sprite).Select(i => i.name + ":" + i.sprite.name))} muted={All<AudioSource>().Any(a => a.mute)}"
            + $" Key_Level={PlayerPrefs.GetInt(Game_Level_Script.Key_Level)} Key_Star={PlayerPrefs.GetInt(Game_Menu_Script.Key_Star)} Key_Sound={PlayerPrefs.GetInt(Game_Level_Script.Key_Sound)}";
        var bike = Find<Player_Move_Script>();
        // Outside a level there is no active bike, so the line stops after the stored keys.
        if (bike == null)
            return state;
        var at = bike.transform.position;
        // motor is the back hinge's speed, marked (off) when its motor is not in use; lean is
        // Body_Rider's upper angle limit; land is the x texture offset of the first active
        // SpriteRenderer, and in a level the only one built is Land.
        return state + $" bike=({at.x},{at.y}) motor={bike.Backwheel.motor.motorSpeed}{(bike.Backwheel.useMotor ? "" : "(off)")}"
            + $" torque={bike.GetComponent<Rigidbody2D>().totalTorque} lean={bike.Body_Rider.limits.max}"
            + $" camera={Find<Camera_Script>().transform.position.x} land={Find<SpriteRenderer>().material.GetTextureOffset("_MainTex").x}";
    }

    /// <summary>
    /// Registers the object so State reports it while it is active; Build empties the list first,
    /// so it holds only the current scene's panels.
    /// </summary>
    static GameObject Panel(string name, bool active)
    {
        var panel = new GameObject(name);
        panel.SetActive(active);
        panels.Add(panel);
        return panel;
    }

    /// <summary>
    /// Each component gets a new object of its own, named after it; an object made inactive here is
    /// skipped by the frame loop and by All until it is activated.
    /// </summary>
    static T Add<T>(string name, bool active = true) where T : Component, new()
    {
        var o = new GameObject(name);
        o.SetActive(active);
        return o.AddComponent<T>();
    }

    // A script that gets an AudioSource from its object.
    static T Sounding<T>(string name, bool active = true) where T : Component, new()
    {
        var script = Add<T>(name, active);
        script.gameObject.AddComponent<AudioSource>();
        return script;
    }

    /// <summary>
    /// The Image is added first so that Button.image, which looks it up on the same object, finds
    /// it, and State can list its sprite.
    /// </summary>
    static Button Button(string name) => Add<Image>(name).gameObject.AddComponent<Button>();

    // Blank placeholder art, told apart by name.
    static Sprite[] Sprites(params string[] names) => names.Select(n => new Sprite { name = n }).ToArray();

    static void Build(string scene)
    {
        // Engine.Frame calls this with the pending scene name, and the previous scene's panels are
        // dropped first.
        panels.Clear();
        if (scene == "Splash")
        {
            var splash = Add<splPageControl>("splPage");
            splash.api_moregame = moreGames;
            splash.popupNetwork = Panel("popupNetwork", true);
            splash.btnStartGame = Button("btnStartGame");
        }
        else if (scene == "MainMenu")
        {
            MainMenu();
        }
        else if (scene == "MenuLevel")
        {
            var select = Sounding<Load_Level_Script>("Load_Level");
            // Built as for no progress: Level_Txt1 and Lock_Level2 to Lock_Level5 are shown, and
            // the other five objects start hidden.
            select.Level_Txt = Enumerable.Range(1, 5).Select(i => Panel("Level_Txt" + i, i == 1)).ToArray();
            select.Lock_Level = Enumerable.Range(1, 5).Select(i => Panel("Lock_Level" + i, i > 1)).ToArray();
        }
        else
        {
            // Every other name is a level given by the number after Level, so Level3 gives 3; a
            // name without that number throws from Substring or int.Parse.
            Level(int.Parse(scene.Substring("Level".Length)));
        }
    }

    static void MainMenu()
    {
        var menu = Add<MenuDemoControl>("MenuDemo");
        menu.NextScenes = "MenuLevel";
        menu.MoreGameQuit = Panel("MoreGameQuit", false);
        menu._loading = Panel("Loading", false).AddComponent<LoadingScenesControll>();
        // Six buttons named btn_mg1 to btn_mg6; the menu gets their Images, and State reads their
        // icons there.
        var more = Enumerable.Range(1, 6).Select(i => Button("btn_mg" + i).image).ToArray();
        (menu.btn_mg1, menu.btn_mg2, menu.btn_mg3, menu.btn_mg4, menu.btn_mg5, menu.btn_mg6) = (more[0], more[1], more[2], more[3], more[4], more[5]);
        (menu.package1, menu.package2, menu.package3) = ("com.example.moto1", "com.example.moto2", "com.example.moto3");

        var rate = Sounding<Game_Menu_Script>("Game_Menu");
        rate.Sound_bt = Button("Sound_bt");
        // Sprite order matters because State reports the names: sound_off comes first and sound_on
        // second, and star_on comes before star_off.
        rate.Sound_status = Sprites("sound_off", "sound_on");
        rate.Star = Sprites("star_on", "star_off");
        rate._Star = Enumerable.Range(1, 5).Select(i => Add<Image>("Star" + i)).ToArray();
        rate.Rate_im = Panel("Rate_im", false);
        // No field refers to Rate_pn; only a click command reaches it, by passing its name to Rate
        // or Exit.
        Panel("Rate_pn", false);
    }

    static void Level(int level)
    {
        var control = Sounding<Game_Level_Script>("Game_control");
        control.My_Level = level;
        control.Pause_pn = Panel("Pause_pn", false);
        control.Sound_bt = Button("Sound_bt");
        control.Sound_status = Sprites("sound_off", "sound_on");

        var camera = Add<Camera_Script>("Main Camera");
        // The camera starts at x 4, y 1 and is bounded by left 4, Right 196 and Bottom 1; the
        // camera test expects 54 for a bike at x 50, 196 past the right bound and 4 before the
        // left.
        camera.transform.position = new Vector3(4, 1, -10);
        (camera.left, camera.Right, camera.Bottom) = (4, 196, 1);
        camera.Land = Add<SpriteRenderer>("Land");
        camera.Player = new Transform[2];

        var bikes = Sounding<Player_Control_Script>("Bikes");
        // Two bikes, each filling the same slot in the Bikes script's array and in the camera's
        // Player array.
        bikes.Bike = new GameObject[2];
        var win = Panel("Win_pn", false);
        var lose = Panel("Lose_pn", false);
        for (int i = 0; i < bikes.Bike.Length; i++)
        {
            // Both bikes start inactive; once a level is running, the tests find Bike1 still
            // inactive and ride Bike0.
            var bike = Sounding<Player_Move_Script>("Bike" + i, false);
            bikes.Bike[i] = bike.gameObject;
            camera.Player[i] = bike.transform;
            // The bike sits at x 0, its back wheel body at x -1 and its front at x 1, so the front
            // starts ahead; the lean test moves it behind to x -2 and the same key then adds no
            // torque.
            bike.transform.position = new Vector3(0, 1, 0);
            bike.gameObject.AddComponent<Rigidbody2D>();
            // Backwheel is a HingeJoint2D and Fontwheel a WheelJoint2D, both on the bike's own
            // object; State reads Backwheel's motor.
            bike.Backwheel = bike.gameObject.AddComponent<HingeJoint2D>();
            bike.Fontwheel = bike.gameObject.AddComponent<WheelJoint2D>();
            bike.Backwheel_bd = Add<Rigidbody2D>("Backwheel");
            bike.Backwheel_bd.transform.position = new Vector3(-1, 0.5f, 0);
            bike.Fontwheel_bd = Add<Rigidbody2D>("Fontwheel");
            bike.Fontwheel_bd.transform.position = new Vector3(1, 0.5f, 0);
            // Three rider hinges, each on its own object; the ground test expects a head hit to
            // disable all three.
            bike.Body_Rider = Add<HingeJoint2D>("Body_Rider");
            bike.Hand_Rider = Add<HingeJoint2D>("Hand_Rider");
            bike.Foot_Rider = Add<HingeJoint2D>("Foot_Rider");
            (bike.MaxSpeed, bike.Vel, bike.Force, bike.Dis_y) = (1000, 10, 300, -10);
            (bike.Bikes, bike.Game_control, bike.Win_pn, bike.Lose_pn) = (bikes.gameObject, control.gameObject, win, lose);
            // The clips are named so tests can tell which one an AudioSource last played; MaxSpeed
            // 1000, Vel 10, Force 300 and Dis_y -10 set above produce the riding tests' numbers.
            bike.Sound_Play = new AudioClip { name = "Sound_Play" };
            bike.Sound_Destroy = new AudioClip { name = "Sound_Destroy" };

            // One head per bike; Touch finds the chosen bike's head through its Body_Hinge. The
            // head's own hinge keeps the default infinite breakForce unless a test lowers it.
            var head = Add<Head_Rider_Script>("Head");
            head.Body_Hinge = bike.Body_Rider;
            head.My_Hinge = head.gameObject.AddComponent<HingeJoint2D>();
        }
        // Ground has only its name and tag; the constructor adds it to the scene's objects, so no
        // variable is kept.
        new GameObject("Ground") { tag = "Ground" };
        // Win gets a Collider2D because Touch hands that collider to the bike.
        Add<Collider2D>("Win").gameObject.tag = "Win";
    }
}
