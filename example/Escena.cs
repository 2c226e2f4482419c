// The host's part, which Unity plays for the game: builds the scene from the game's scripts, loads
// the recipe, runs the frames through the engine stand-in in stubs/ and takes typed commands as the
// players' input. Run with no argument for the shipped recipe, or with a recipe file's path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Holds the objects that commands and the printout reach outside GameSceneController's own fields.
/// Build fills them, Run drives them through commands and frames, and Show reads them back.
/// </summary>
public class Escena
{
    /// <summary>
    /// Sixty frames a second. The wait command turns seconds into frames with this value, so wait
    /// 0.25 gives Math.Round(15) = 15 frames.
    /// </summary>
    public const float m_FrameTime = 1f / 60;
    public GameSceneController m_Game;
    public ChefController[] m_Chefs;
    public GetPlace_Controler m_Place;
    public GameObject m_Circle;
    public MonedaAleatoria m_Monedas;

    public static void Main(string[] args)
    {
        Escena escena = Build(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "Data.json"));
        // Build has already run Awake for scripts on active objects. This first frame runs their
        // Start and a first Update, so the first printout shows the state those set up.
        EngineLoop.Frame(m_FrameTime);
        escena.Show();
        // Show runs after every line, including one whose command threw. The loop ends when input
        // ends and ReadLine gives null.
        for (string line; (line = Console.ReadLine()) != null; escena.Show())
        {
            try
            {
                escena.Run(line);
            }
            catch (Exception e)
            {
                // A bad command line prints only the exception's message and the loop goes on. For
                // example, "pick 0" fails on the missing third word. The zero-length frame at the
                // end of Run is then skipped.
                Console.WriteLine(e.Message);
            }
        }
    }

    /// <summary>
    /// Fills every inspector field that a scene would: each GameObject, text, button and image field
    /// of GameSceneController gets an object named after the field. Menu shown, the rest hidden.
    /// </summary>
    public static Escena Build(string recipePath)
    {
        Escena escena = new Escena();
        GameSceneController game = escena.m_Game = new GameObject("GameScene").AddComponent<GameSceneController>();
        // Only public fields still null after AddComponent are filled, so anything Awake or an
        // initializer already set is kept. Value-type fields box to non-null and are passed over,
        // and fields of other types are set by hand below.
        foreach (FieldInfo field in typeof(GameSceneController).GetFields().Where(f => f.GetValue(game) == null))
        {
            if (field.FieldType == typeof(GameObject) || field.FieldType == typeof(Transform))
            {
                GameObject created = new GameObject(field.Name);
                // Every filled field gets its own root object named after the field, for example
                // an object named m_MenuPanel; a Transform field gets that object's transform.
                field.SetValue(game, field.FieldType == typeof(Transform) ? created.transform : created);
            }
            else if (field.FieldType.IsSubclassOf(typeof(Component)))
            {
                // Buttons, texts, images and the audio controller each get a separate object.
                // AddComponent on an active object runs the script's Awake at once.
                field.SetValue(game, new GameObject(field.Name).AddComponent(field.FieldType));
            }
        }

        // m_MenuPanel is not in this list and stays shown; everything listed starts hidden.
        foreach (GameObject hidden in new[] { game.m_GamePanel, game.m_FinalPanel, game.m_CreditsPanel, game.m_FirstPlayerWin, game.m_SecondPlayerWin, game.m_Star01, game.m_Star02 })
        {
            hidden.SetActive(false);
        }

        // Parented under the final panel, the two winner objects count as shown to Show only while
        // that panel is active, because activeInHierarchy follows the parent.
        game.m_FirstPlayerWin.transform.SetParent(game.m_FinalPanel.transform);
        game.m_SecondPlayerWin.transform.SetParent(game.m_FinalPanel.transform);

        game.au_Controller.au_Risa = Sound(game.au_Controller, "risa");
        game.au_Controller.au_Game = Sound(game.au_Controller, "musica");
        // IncludeFields makes the serializer read public fields as well as properties. A missing
        // or unreadable recipe file throws here, outside the command loop's try, and ends the
        // program.
        game.m_Data = JsonSerializer.Deserialize<Receipt>(File.ReadAllText(recipePath), new JsonSerializerOptions { IncludeFields = true });
        game.m_EnemiesPrefab = new List<GameObject> { new GameObject("Rata"), new GameObject("Cucaracha") };
        // Seven spawn points at y 3, with x = i * 2 - 6: i = 0 gives -6 and i = 6 gives 6, spaced
        // 2 apart.
        game.m_EnemiesSpawnPosition = Enumerable.Range(0, 7).Select(i => Place("Spawn" + i, i * 2 - 6, 3)).ToList();
        // Three sprites per plate, named plato1_0 to plato1_2; each plate image starts on its
        // first sprite.
        game.m_Plato01 = Enumerable.Range(0, 3).Select(i => new Sprite { name = "plato1_" + i }).ToList();
        game.m_Plato02 = Enumerable.Range(0, 3).Select(i => new Sprite { name = "plato2_" + i }).ToList();
        game.m_Plato01Img.sprite = game.m_Plato01[0];
        game.m_Plato02Img.sprite = game.m_Plato02[0];
        // Place sets each chef's position before ChefController is added, so its Awake, which runs
        // inside AddComponent, records (-3, -2) and (3, -2) as the start positions.
        escena.m_Chefs = new[] { Chef("Chef1", -3, -2), Chef("Chef2", 3, -2) };

        // Inactive while its fields are filled, so that Awake finds place_free.
        GameObject place = new GameObject("GetPlace");
        place.SetActive(false);
        // The collider is on the same object as the controller, so the col2d set below and Touch's
        // GetComponent on this object find it.
        place.AddComponent<Collider2D>();
        escena.m_Place = place.AddComponent<GetPlace_Controler>();
        escena.m_Place.place_free = Place("place_free", -12, 4).gameObject;
        escena.m_Place.get_place_Free = new List<Vector3>();
        escena.m_Place.col2d = place.GetComponent<Collider2D>();
        // SetActive does not send Awake here; the controller's Awake runs in the next
        // EngineLoop.Frame, the one in Main or in the test constructor.
        place.SetActive(true);
        escena.m_Circle = new GameObject("circle");
        // Touch passes this collider to OnTriggerEnter2D, so without it the message would carry
        // null.
        escena.m_Circle.AddComponent<Collider2D>();

        escena.m_Monedas = new GameObject("Monedas").AddComponent<MonedaAleatoria>();
        escena.m_Monedas.coinPrefab = new GameObject("Moneda");
        escena.m_Monedas.spawnPoint = Place("spawnPoint", 0, 5);
        escena.m_Monedas.spawnList1 = Coins("MonedaIzq");
        escena.m_Monedas.spawnList2 = Coins("MonedaDer");

        // Gamepad.all is static and outlives EngineLoop.Clear, so it is emptied first; a second
        // Build would otherwise stack more pads. Both pads get the same name.
        Gamepad.all.Clear();
        Gamepad.all.Add(new Gamepad { name = "Wireless Controller" });
        Gamepad.all.Add(new Gamepad { name = "Wireless Controller" });
        new GameObject("PS4").AddComponent<PS4_Controller>();
        HUD hud = new GameObject("HUD").AddComponent<HUD>();
        hud.puntos = game.m_Player01ScoreText;
        hud.puntos2 = game.m_Player02ScoreText;
        return escena;
    }

    private static AudioSource Sound(Component owner, string clip)
    {
        AudioSource source = owner.gameObject.AddComponent<AudioSource>();
        // The clip's name is what Play prints, for example "sound: risa".
        source.clip = new AudioClip { name = clip };
        return source;
    }

    private static Transform Place(string name, float x, float y)
    {
        Transform place = new GameObject(name).transform;
        place.position = new Vector3(x, y, 0);
        return place;
    }

    private static ChefController Chef(string name, float x, float y)
    {
        GameObject chef = Place(name, x, y).gameObject;
        chef.AddComponent<SpriteRenderer>();
        chef.AddComponent<SpriteOrder>();
        return chef.AddComponent<ChefController>();
    }

    private static List<GameObject> Coins(string name)
    {
        List<GameObject> coins = Enumerable.Range(0, 3).Select(i => new GameObject(name + i)).ToList();
        // Pooled coins start hidden, so Show lists only the coins that MonedaAleatoria has shown.
        coins.ForEach(coin => coin.SetActive(false));
        return coins;
    }

    /// <summary>
    /// One typed command, then the rest of its frame (Destroy is carried out at the frame's end).
    /// </summary>
    public void Run(string line)
    {
        // RemoveEmptyEntries drops the empty words that repeated spaces would give. An empty line
        // yields no words, so FirstOrDefault gives null and the switch reaches default.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Commands go to whichever controller the static m_Instance holds, which Show does not
        // use; Show reads m_Game.
        GameSceneController game = GameSceneController.m_Instance;
        switch (words.FirstOrDefault())
        {
            case "start": game.m_StartButton.onClick.Invoke(); break;
            case "restart": game.m_RestartButton.onClick.Invoke(); break;
            case "menu": game.m_BackButton.onClick.Invoke(); break;
            case "credits": game.m_CreditButton.onClick.Invoke(); break;
            case "close": game.m_CreditBackButton.onClick.Invoke(); break;
            case "wait":
                // Seconds are rounded to whole frames: wait 0.1 gives 6 frames and wait 16.2 gives
                // 972. A zero or negative time runs none. The return skips the extra zero-length
                // frame below.
                for (int frames = (int)Math.Round(float.Parse(words[1]) / m_FrameTime); frames > 0; frames--)
                {
                    EngineLoop.Frame(m_FrameTime);
                }
                return;
            case "pick": game.IncreaseIngredientCount(int.Parse(words[1]), int.Parse(words[2])); break;
            case "step": game.NextStep(int.Parse(words[1])); break;
            case "spawn": game.SpawnEnemy(); break;
            // Only the first chef can be moved.
            case "move": m_Chefs[0].transform.position = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0); break;
            case "pad":
                // Both directions are set on each call, so any word other than left or right
                // releases the stick. An index with no pad throws, and Main prints the message.
                Gamepad.all[int.Parse(words[1])].leftStick.left.isPressed = words[2] == "left";
                Gamepad.all[int.Parse(words[1])].leftStick.right.isPressed = words[2] == "right";
                break;
            case "coins":
                // "coins" with any second word stops spawning; "coins" alone only sets the flag.
                if (words.Length > 1)
                {
                    m_Monedas.DetenerSpawn();
                }
                else
                {
                    m_Monedas.activar_spawn = true;
                }
                break;
            case "touch":
                GameObject other = m_Circle;
                // Only the circle's own name reuses the circle. Any other name creates a new
                // object with a collider on every call, and that object is left in the scene.
                if (words[1] != m_Circle.name)
                {
                    other = new GameObject(words[1]);
                    other.AddComponent<Collider2D>();
                }

                EngineLoop.Touch(m_Place.gameObject, other, true);
                break;
            // Sends OnCollisionEnter2D both ways between the place object and the circle.
            case "hit": EngineLoop.Touch(m_Place.gameObject, m_Circle, false); break;
            // An unknown command runs no frame.
            default: Console.WriteLine("unknown command (see README.md)"); return;
        }

        // A zero-length frame after each command runs Start for new scripts, Update with deltaTime
        // 0, the coroutines already due, and the Destroy calls the command made. Timers do not
        // move, and Show no longer sees destroyed enemies.
        EngineLoop.Frame(0);
    }

    /// <summary>
    /// What the players would see: open panels, timer, scores, recipes, mouth, stars and winner,
    /// enemies, plates, chefs, the free-place sweep and the coins shown.
    /// </summary>
    public void Show()
    {
        GameSceneController game = m_Game;
        Console.WriteLine("panels: " + Shown(game.m_MenuPanel, game.m_GamePanel, game.m_FinalPanel, game.m_CreditsPanel));
        // The mouth is shown as its y scale to two decimals, for example 0.05 at the start of a
        // round.
        Console.WriteLine($"timer {game.m_TimerText.text} | score {game.m_Player01ScoreText.text} - {game.m_Player02ScoreText.text} | mouth {game.m_BossMouth.transform.localScale.y:0.00} | shown: {Shown(game.m_Star01, game.m_Star02, game.m_FirstPlayerWin, game.m_SecondPlayerWin)}");
        Console.WriteLine($"recipe 1: {Recipe(1)} | recipe 2: {Recipe(2)}");
        Transform enemies = game.m_EnemiesReference;
        // Enemies are listed in child order of m_EnemiesReference, with their world positions.
        Console.WriteLine("enemies: " + string.Join(", ", Enumerable.Range(0, enemies.childCount).Select(i => enemies.GetChild(i).name + " " + enemies.GetChild(i).position)));
        Console.WriteLine($"plates: {game.m_Plato01Img.sprite.name} {game.m_Plato02Img.sprite.name} | chefs: " + string.Join(", ", m_Chefs.Select(c => $"{c.name} {c.transform.position} order {c.GetComponent<SpriteRenderer>().sortingOrder}")));
        Console.WriteLine($"place_free {m_Place.place_free.transform.position} | obj_fade {(m_Place.obj_fade == null ? "none" : m_Place.obj_fade.name + (m_Place.obj_fade.activeSelf ? " shown" : " hidden"))}");
        // Only active coins are listed, the left pool first, then the right.
        Console.WriteLine("coins: " + string.Join(", ", m_Monedas.spawnList1.Concat(m_Monedas.spawnList2).Where(c => c.activeSelf).Select(c => c.name + " " + c.transform.position)));
    }

    private static string Shown(params GameObject[] objects)
    {
        // activeInHierarchy, not activeSelf, so winner objects under a hidden final panel are not
        // listed.
        return string.Join(" ", objects.Where(o => o.activeInHierarchy).Select(o => o.name));
    }

    private string Recipe(int player)
    {
        // Field names are built from a pattern: player 1 and i = 2 give m_Player01Ingredient02Text
        // and m_Player01Ingredient02CountText. A name with no matching field makes GetField return
        // null, and the call then throws.
        return string.Join(", ", Enumerable.Range(1, 3).Select(i => Text($"m_Player0{player}Ingredient0{i}Text") + " " + Text($"m_Player0{player}Ingredient0{i}CountText")));
    }

    private string Text(string field)
    {
        return ((TMP_Text)typeof(GameSceneController).GetField(field).GetValue(m_Game)).text;
    }
}
