// Does the engine's part here: builds the scenes in code, loads MainMenu, runs the frame loop and
// turns commands typed one a line into the clicks, keys and driving a player would give.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// BuildMainMenu replaces this on every MainMenu load, so Command and Status always reach the
    /// MainUI of the scene now shown.
    /// </summary>
    public static MainUI Menu;
    public static PlayUI Play;
    /// <summary>
    /// Set by BuildPlay and left pointing at a destroyed object once MainMenu loads again; At
    /// guards against that with the Object bool conversion.
    /// </summary>
    static GameObject bus;
    /// <summary>
    /// Cleared in BuildPlay and filled by Stop, so it holds the passengers of every level built for
    /// the current Play scene, active or not.
    /// </summary>
    static readonly List<GameObject> passengers = new List<GameObject>();

    /// <summary>
    /// Runs until Application.Quit sets Engine.Quit or input ends; a status line follows the start
    /// and every command.
    /// </summary>
    public static void Main()
    {
        Start();
        Console.WriteLine(Status());
        string line;
        while (!Engine.Quit && (line = Console.ReadLine()) != null)
        {
            try
            {
                Command(line);
            }
            catch (Exception e)
            {
                // GetBaseException unwraps the TargetInvocationException that MethodInfo.Invoke
                // adds, so the game's own message is printed; a bad command such as "wait" with no
                // number fails here and the loop goes on.
                Console.WriteLine("Failed: " + e.GetBaseException().Message);
            }
            Console.WriteLine(Status());
        }
    }

    /// <summary>
    /// The builders must be registered first, as LoadScene looks the scene up by name.
    /// </summary>
    public static void Start()
    {
        Engine.Scenes["MainMenu"] = BuildMainMenu;
        Engine.Scenes["Play"] = BuildPlay;
        Engine.LoadScene("MainMenu");
    }

    /// <summary>wait SECONDS, Escape, drive, or a click: the UI script's public method with its argument.</summary>
    public static void Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        if (words[0] == "wait")
        {
            // Seconds become 0.02-second frames, rounded: "wait 1" runs 50 frames, "wait 0.001"
            // runs none.
            for (int i = (int)Math.Round(float.Parse(words[1]) / 0.02f); i > 0; i--)
                Step();
            return;
        }
        if (words[0] == "Escape")
        {
            // The key counts as held only during the next frame; Frame clears it at the end, so
            // Step must follow at once.
            Engine.Press(KeyCode.Escape);
            Step();
            return;
        }
        // Outside Play, "drive" falls through to the method lookup below.
        if (words[0] == "drive" && Application.loadedLevelName == "Play")
        {
            Drive();
            return;
        }
        MonoBehaviour ui = Application.loadedLevelName == "Play" ? Play : Menu;
        // DeclaredOnly keeps inherited members such as StartCoroutine or Invoke from being typed
        // as commands.
        MethodInfo method = ui.GetType().GetMethod(words[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
        if (method == null)
        {
            Console.WriteLine("Unknown command: " + line);
            return;
        }
        // The engine ignores a click on a disabled button: a locked level's.
        if (words[0] == "LevelToUpload" && !Menu.LevelsButton[int.Parse(words[1]) - 1].enabled)
            return;
        ParameterInfo[] parameters = method.GetParameters();
        // Only the first parameter gets an argument, converted from the word: "BackToMenu true"
        // passes the bool true; extra words are ignored.
        method.Invoke(ui, parameters.Length == 0 ? null : new[] { Convert.ChangeType(words[1], parameters[0].ParameterType) });
        // One frame lets the click take effect: new behaviours start, and a LoadLevel it asked for
        // runs at the frame's end.
        Step();
    }

    /// <summary>The bus drives to the stop whose collider is enabled, unless it is frozen.</summary>
    static void Drive()
    {
        // Only the exact FreezePosition value counts as frozen; any other constraint set lets the
        // bus move.
        if (bus.GetComponent<Rigidbody>().constraints == RigidbodyConstraints.FreezePosition)
        {
            Console.WriteLine("The bus is frozen and can't move");
            return;
        }
        // The first stop in route order with an enabled collider; if none is enabled the bus
        // stays, but a frame still runs.
        GameObject next = Stops().FirstOrDefault(s => s.GetComponent<BoxCollider>().enabled);
        if (next != null)
            bus.transform.position = next.transform.position;
        Step();
    }

    /// <summary>One frame, which is also a physics step: the bus stays in the trigger of the enabled stop it stands at.</summary>
    static void Step()
    {
        // Drive puts the bus exactly on a stop, so distance 0 passes At's 1-unit test; the message
        // stands in for the physics trigger, passing the bus's collider.
        GameObject stop = At();
        if (stop != null && stop.GetComponent<BoxCollider>().enabled)
            stop.SendMessage("OnTriggerStay", bus.GetComponent<BoxCollider>());
        Engine.Frame(0.02f);
    }

    /// <summary>The active level's stops in route order.</summary>
    static IEnumerable<GameObject> Stops() => new[] { "StartStop", "InWayStop", "FinalStop" }.SelectMany(GameObject.FindGameObjectsWithTag);

    /// <summary>
    /// A missing or destroyed bus gives null, as in MainMenu.
    /// </summary>
    static GameObject At() => bus ? Stops().FirstOrDefault(s => Vector3.Distance(s.transform.position, bus.transform.position) < 1f) : null;

    /// <summary>One line of what the screen shows.</summary>
    public static string Status()
    {
        if (Application.loadedLevelName == "Play")
        {
            GameObject locator = GameObject.FindGameObjectWithTag("StopLocator");
            // LookAt sets forward to the unit direction to its target, so the faced stop is the
            // one matching it within 0.01; a locator that never looked has a zero forward, 1 away
            // from any unit direction, so "-" is shown.
            GameObject faced = locator ? Stops().FirstOrDefault(s => Vector3.Distance((s.transform.position - locator.transform.position).normalized, locator.transform.forward) < 0.01f) : null;
            // Aboard counts passengers of the active level that are hidden, as boarding hides
            // them; at-stop counts use 10 units, enough for passengers placed 5 and 6 units beside
            // their stop.
            return "Level " + (GameManager.Instance.GetWhichLevel() + 1) + " " + Play.TimerText.text
                + " | at " + (At()?.name ?? "road") + (bus.GetComponent<Rigidbody>().constraints == RigidbodyConstraints.FreezePosition ? ", frozen" : "")
                + " | door " + (GameObject.Find("BusDoorAnimation").GetComponent<Animator>().GetBool("DoorOpen") ? "open" : "closed")
                + " | aboard " + passengers.Count(p => p.transform.parent.gameObject.activeSelf && !p.activeSelf)
                + " | at stops " + string.Join(", ", Stops().Select(s => s.name + " " + passengers.Count(p => p.activeInHierarchy && Vector3.Distance(p.transform.position, s.transform.position) < 10f)))
                + " | locator " + (locator ? faced?.name ?? "-" : "hidden")
                + (bus.GetComponent<AudioSource>().isPlaying ? " | horn" : "")
                + (bus.GetComponent<Player>().StopCamera.activeSelf ? " | stop camera" : "")
                + (Play.LevelCompletePanel.activeSelf ? " | LEVEL COMPLETE" : "");
        }
        // Lists the active panels among these four in this order.
        GameObject[] panels = { Menu.MainMenuPanel, Menu.LevelSelectionPanel, Menu.ExitPanel, Menu.LoadingPanel };
        return "MainMenu: " + string.Join(", ", panels.Where(p => p.activeSelf).Select(p => p.name))
            + " | sound " + Menu.SoundButton.GetComponent<Image>().sprite.name + (AudioListener.pause ? ", paused" : ", playing")
            + " | open levels " + string.Join(" ", Enumerable.Range(1, 10).Where(n => Menu.LevelsButton[n - 1].enabled))
            + " | " + Menu.LoadingText.text;
    }

    static void BuildMainMenu()
    {
        // The scene holds one; GameManager's Awake destroys the copy that a second load brings.
        Child(null, "GameManager", true, "GameController").AddComponent<GameManager>();
        GameObject canvas = Child(null, "Canvas");
        Menu = canvas.AddComponent<MainUI>();
        Menu.MainMenuPanel = Child(canvas, "MainMenuPanel");
        Menu.LevelSelectionPanel = Child(canvas, "LevelSelectionPanel", false);
        Menu.ExitPanel = Child(canvas, "ExitPanel", false);
        Menu.LoadingPanel = Child(canvas, "LoadingPanel", false);
        Menu.LoadingText = Child(Menu.LoadingPanel, "LoadingText").AddComponent<Text>();
        Menu.SoundButton = Child(Menu.MainMenuPanel, "SoundButton").AddComponent<Button>();
        Menu.SoundButton.gameObject.AddComponent<Image>();
        Menu.SoundOnSprite = new Sprite { name = "on" };
        Menu.SoundOffSprite = new Sprite { name = "off" };
        // Ten buttons, only the first enabled; each other one gets an active Lock child.
        Menu.LevelsButton = new Button[10];
        for (int i = 0; i < 10; i++)
        {
            Menu.LevelsButton[i] = Child(Menu.LevelSelectionPanel, "Level" + (i + 1)).AddComponent<Button>();
            Menu.LevelsButton[i].enabled = i == 0;
            Child(Menu.LevelsButton[i].gameObject, "Lock", i > 0);
        }
    }

    /// <summary>
    /// The bus is built at the origin, so its children's local offsets are also their world
    /// positions at first.
    /// </summary>
    static void BuildPlay()
    {
        bus = Child(null, "Bus", true, "Player");
        Player player = bus.AddComponent<Player>();
        bus.AddComponent<Rigidbody>();
        bus.AddComponent<BoxCollider>();
        bus.AddComponent<AudioSource>();
        // The door sits 2 units along x; PassengersDestination walks passengers to this object's
        // position.
        Child(bus, "BusDoorAnimation").AddComponent<Animator>().transform.localPosition = new Vector3(2f, 0f, 0f);
        Child(bus, "PassengersPosition", true, "PassengersPosition").transform.localPosition = new Vector3(3f, 0f, 0f);
        Child(bus, "StopLocator", true, "StopLocator").AddComponent<LookAtCurrentStop>().transform.localPosition = new Vector3(0f, 3f, 0f);
        // A root object, off, which Player turns on at the final stop.
        player.StopCamera = Child(null, "StopCamera", false);
        GameObject ui = Child(null, "PlayUI", true, "PlayUI");
        Play = ui.AddComponent<PlayUI>();
        Play.TimerText = Child(ui, "Timer").AddComponent<Text>();
        Play.LevelCompletePanel = Child(ui, "LevelCompletePanel", false);
        // Clearing first drops the passengers of an earlier Play scene, which LoadScene has
        // already destroyed.
        passengers.Clear();
        // Index 0 has in-way stops "1" at z 120 and "2" at z 220 and its final stop at 320; index
        // 1 goes straight from 20 to a final stop at 120.
        Play.Levels = new[] { Level("1", "2"), Level() };
    }

    /// <summary>A level's root, off: a start stop, the stops on the way, 100 units apart, and a final stop.</summary>
    static GameObject Level(params string[] inWayStops)
    {
        // The root starts off, so Find and FindGameObjectsWithTag skip its stops until PlayUI
        // activates the chosen level.
        GameObject root = Child(null, "Level", false);
        Stop(root, "StartStop", "StartStop", 20f, "StartStopPassengers");
        for (int i = 0; i < inWayStops.Length; i++)
            Stop(root, inWayStops[i], "InWayStop", 120f + 100f * i, "InWayStop" + (i + 1) + "Passengers");
        Stop(root, "FinalStop", "FinalStop", 120f + 100f * inWayStops.Length, null);
        return root;
    }

    static void Stop(GameObject root, string name, string tag, float z, string passengersTag)
    {
        GameObject stop = Child(root, name, true, tag);
        stop.transform.position = new Vector3(0f, 0f, z);
        stop.AddComponent<BusStop>();
        // Only the start stop's collider is on, so Drive's first target is the start stop.
        stop.AddComponent<BoxCollider>().enabled = tag == "StartStop";
        // A null tag, as the final stop gets, builds no passengers; others get two, parented to
        // the level root rather than the stop.
        for (int i = 0; passengersTag != null && i < 2; i++)
        {
            GameObject passenger = Child(root, "Passenger", true, passengersTag);
            passenger.transform.position = new Vector3(5f + i, 0f, z);
            passenger.AddComponent<PassengersDestination>();
            passengers.Add(passenger);
        }
    }

    /// <summary>
    /// The tag is set before the object is parented and its active flag applied; a null parent
    /// leaves it a root.
    /// </summary>
    static GameObject Child(GameObject parent, string name, bool active = true, string tag = "Untagged")
    {
        GameObject go = new GameObject(name) { tag = tag };
        go.transform.parent = parent?.transform;
        go.SetActive(active);
        return go;
    }
}
