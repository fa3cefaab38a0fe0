// The start: loads the game's scene and runs it, turning typed lines into keys and clicks.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static AstroidSpawner spawner;
    public static Camera cam;

    /// <summary>
    /// Every reference is set before LoadScene, whose Awake and OnEnable messages may read them;
    /// LoadScene also destroys what an earlier Load left in Engine.objects, so Load can run again.
    /// </summary>
    public static void Load()
    {
        var earth = new GameObject { tag = "Earth" };
        earth.AddComponent<CircleCollider2D>().radius = 10;
        var ship = Body("Player", 1);
        ship.transform.position = new Vector3(0, 30);
        var movement = ship.AddComponent<Movement>();
        // Child at local (0, 1.5), so it turns with the ship: at a ship angle of 90° it sits at
        // ship + (-1.5, 0).
        movement.laser_spawn = new GameObject();
        movement.laser_spawn.transform.parent = ship.transform;
        movement.laser_spawn.transform.localPosition = new Vector3(0, 1.5f);
        // A template outside the scene list; only its copies made by Object.Instantiate join
        // Engine.objects.
        movement.laser = Body("Laser", 0.2f);
        movement.laser.AddComponent<Laser>();
        var camera = new GameObject();
        cam = camera.AddComponent<Camera>();
        camera.AddComponent<CameraController>().ship = ship;
        spawner = new GameObject().AddComponent<AstroidSpawner>();
        spawner.player = ship;
        spawner.playerSpawn = new GameObject();
        spawner.playerSpawn.transform.position = ship.transform.position;
        spawner.menu = new GameObject();
        spawner.ingameUI = new GameObject();
        spawner.ingameUI.SetActive(false);
        spawner.earthHPSlider = spawner.ingameUI.AddComponent<Slider>();
        for (int i = 0; i < 3; i++)
        {
            // Templates with radii 1, 2 and 3, inactive and outside the scene; Clone copies
            // activeSelf, so their copies also start inactive.
            var astroid = spawner.AstroidPrefabs[i] = Body("Untagged", i + 1);
            astroid.SetActive(false);
            astroid.AddComponent<Animator>();
            astroid.AddComponent<Astroid>();
        }
        Engine.LoadScene(earth, ship, spawner.playerSpawn, camera, spawner.menu, spawner.ingameUI, spawner.gameObject);
    }

    static GameObject Body(string tag, float radius)
    {
        var body = new GameObject { tag = tag };
        body.AddComponent<CircleCollider2D>().radius = radius;
        body.AddComponent<Rigidbody2D>();
        return body;
    }

    static void Main()
    {
        // One frame first so that every active behaviour's Start has run before the first status
        // line; the loop ends at end of input or once Application.quitting is set.
        Load();
        Engine.Frame();
        Console.WriteLine(Screen());
        for (string line; !Application.quitting && (line = Console.ReadLine()) != null; Console.WriteLine(Screen()))
            Run(line);
    }

    // start, quit, or N frames holding the named keys, then one with them released.
    public static void Run(string line)
    {
        // For example "3 W Space" holds W and Space for three frames, then runs one frame with
        // nothing held so GetKeyUp sees the release; "0" runs only that frame. Key names must
        // match KeyCode exactly or Enum.Parse throws.
        var words = line.Split(' ');
        if (line == "start")
            spawner.StartGame();
        else if (line == "quit")
            spawner.QuitGame();
        else
        {
            Input.held.UnionWith(words.Skip(1).Select(Enum.Parse<KeyCode>));
            for (int i = 0; i < int.Parse(words[0]); i++)
                Engine.Frame();
            Input.held.Clear();
            Engine.Frame();
        }
    }

    static string Screen()
    {
        var ship = spawner.player.transform;
        var c = cam.transform.position;
        // time is frames × 0.02 s, so 500 frames print 10.00; Invariant keeps a dot as the decimal
        // mark in any culture.
        return FormattableString.Invariant($"time={Engine.frame * Time.deltaTime:0.00} mode={spawner.currentMode} menu={(spawner.menu.activeSelf ? "on" : "off")} ui={(spawner.ingameUI.activeSelf ? "on" : "off")} earthHP={spawner.earthHP} slider={spawner.earthHPSlider.value} lives={spawner.shipLives} ship={ship.position.x:0.0},{ship.position.y:0.0} angle={ship.rotation.angle:0.0} speed={spawner.player.GetComponent<Rigidbody2D>().velocity.magnitude:0.00} camera={c.x:0.0},{c.y:0.0},{c.z:0.0} size={cam.orthographicSize:0.0} active={spawner.astroids_active.Count} inactive={spawner.astroids_inactiv.Count} lasers={Engine.objects.Count(o => o.tag == "Laser")}");
    }
}
