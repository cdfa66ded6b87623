// The Unity player's part: builds the scene that the scripts in src/ expect, the objects, components
// and links the scene file would hold (blank placeholders for art), then runs frames on commands
// typed one a line.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the scene in its constructor, then drives it: run() turns one command into input and
/// frames, and screen() reads the UI back as one line. Making a second Game resets the engine, so
/// the first one's objects leave the scene.
/// </summary>
public class Game
{
    /// <summary>
    /// Returned by run() for an unknown or empty command, and printed by Main when a command's
    /// numbers fail to parse or its index is out of range.
    /// </summary>
    public const string commands = "commands: start, restart, tap, wait S, buy N, select N, drag DX DY, revive, watch, adtest";

    public ADS ads;
    public UIHandler ui;
    public GameManager manager;
    public SkinManager shop;
    public GameObject revive;

    // Loads the scene and runs its first frame.
    public Game()
    {
        // Empties the scene, frame count, input and tweens first, so each new Game, such as one
        // per test case, starts from frame 0.
        Engine.reset();
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>().backgroundColor = new Color(0.12f, 0.12f, 0.12f);
        // The same gun object goes to the camera and to the manager as player, so both follow one
        // object from the first frame.
        var gun = new GameObject("gun");
        gun.transform.position = new Vector3(0, -0.5f, 0);
        gun.transform.eulerAngles = new Vector3(0, 0, 90);
        camera.AddComponent<CameraController>().player = gun;

        ads = new GameObject("ADS").AddComponent<ADS>();

        ui = new GameObject("Canvas").AddComponent<UIHandler>();
        // Only the start panel begins shown; screen() lists the shown panels by name, joined with
        // "+".
        ui.startPanel = child("start", ui.gameObject, true);
        ui.gamePanel = child("game", ui.gameObject, false);
        ui.endPanel = child("end", ui.gameObject, false);
        ui.bestText = text("best", ui.startPanel, "BEST SCORE:0");
        ui.scoreText = text("score", ui.gamePanel, "0");
        ui.bulletText = text("bullets", ui.gamePanel, "12");
        // The gold text is a child of the canvas itself, not of a panel, so switching panels never
        // deactivates it.
        ui.goldText = text("gold", ui.gameObject, "0");

        manager = new GameObject("GameManager").AddComponent<GameManager>();
        // Each pickup is built once and kept out of the scene by Engine.prefab; only copies made
        // with Instantiate take part in frames and physics.
        manager.moneyPrefab = pickup("coin", "money");
        manager.bulletPrefab = pickup("bullet box", "bullet");
        manager.speedPrefab = pickup("speed", "speed");
        manager.player = gun;

        shop = new GameObject("SkinManager").AddComponent<SkinManager>();
        shop.skins = new List<SkinInfo>();
        // Names come from the count before each Add: prices 0, 10 and 25 give gun 0, gun 1 and gun
        // 2, the name a started run's gun then carries with "(Clone)" added.
        foreach (int price in new[] { 0, 10, 25 })
            shop.skins.Add(new SkinInfo { sprite = new Sprite(), price = price, prefab = gunPrefab("gun " + shop.skins.Count) });
        // The list sits under the start panel and carries the ScrollController that the drag
        // command moves.
        shop.grid = child("shop list", ui.startPanel, true).transform;
        shop.grid.gameObject.AddComponent<ScrollController>();
        // Template for one shop row: buy shown, select and tick hidden at first; screen() reads
        // priceText, buyButton and tick from each copy in the grid.
        var item = new GameObject("skin item");
        var skinItem = item.AddComponent<SkinItem>();
        skinItem.skinImage = item.AddComponent<Image>();
        skinItem.priceText = text("price", item, "");
        skinItem.buyButton = child("buy", item, true);
        skinItem.selectButton = child("select", item, false);
        skinItem.tick = child("tick", item, false);
        // Taking the template out of the scene keeps it from counting as a row or getting frames.
        shop.skinPrefab = Engine.prefab(item);

        revive = new GameObject("revive button");
        // Deactivated before ReviveButtonScript is added, so its Awake and OnEnable wait until the
        // revive command activates the object.
        revive.SetActive(false);
        // The count text is the object's only child, which screen() reads as children[0].
        revive.AddComponent<ReviveButtonScript>().text = text("count", revive, "").gameObject;

        // This first frame runs Start on every active behaviour before any command arrives.
        Engine.frame();
    }

    static GameObject child(string name, GameObject parent, bool shown)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent.transform);
        g.SetActive(shown);
        return g;
    }

    static TextMeshProUGUI text(string name, GameObject parent, string value)
    {
        var t = child(name, parent, true).AddComponent<TextMeshProUGUI>();
        t.text = value;
        return t;
    }

    static GameObject pickup(string name, string tag)
    {
        var g = new GameObject(name) { tag = tag };
        g.AddComponent<Collider2D>().radius = 0.3f;
        return Engine.prefab(g);
    }

    // A gun turned 90 degrees, so that its right axis points up.
    static GameObject gunPrefab(string name)
    {
        var g = new GameObject(name);
        g.transform.eulerAngles = new Vector3(0, 0, 90);
        g.AddComponent<Rigidbody2D>();
        g.AddComponent<Collider2D>().radius = 0.3f;
        var particle = child("particle", g, true);
        particle.AddComponent<ParticleSystem>();
        g.AddComponent<GunScript>().particle = particle;
        return Engine.prefab(g);
    }

    /// <summary>
    /// An index outside the grid throws ArgumentOutOfRangeException, which Main answers with the
    /// command list.
    /// </summary>
    public SkinItem item(int n) => shop.grid.children[n].GetComponent<SkinItem>();

    public void wait(float seconds)
    {
        // Runs one frame fewer than seconds / 0.02, because run() adds a last frame: wait 1 gives
        // 49 frames here plus 1, which makes 50; wait 0 gives none here, so only run()'s one.
        for (int i = 1; i < MathF.Round(seconds / Time.deltaTime); i++) Engine.frame();
    }

    // Runs one command and at least one frame; returns what the screen shows.
    public string run(string line)
    {
        // Repeated spaces give no empty words; an empty line has no first word and falls through
        // to the default case.
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (w.FirstOrDefault())
        {
            case "start": manager.clickedStart(); break;
            case "restart": manager.clickedRestart(); break;
            // The press counts as down for one frame, whose end clears it; the release then counts
            // as up in the final frame that run() adds.
            case "tap": Input.press(); Engine.frame(); Input.release(); break;
            case "wait": wait(float.Parse(w[1])); break;
            case "buy": item(int.Parse(w[1])).BuySkin(); break;
            case "select": item(int.Parse(w[1])).SelectSkin(); break;
            case "drag":
                // The move is split into five equal steps, each applied after a frame: drag 10 -20
                // moves the pointer by (2, -4) five times, with the press seen in the first frame
                // and the release in the final one.
                var step = new Vector3(float.Parse(w[1]) / 5, float.Parse(w[2]) / 5);
                Input.press();
                for (int i = 0; i < 5; i++)
                {
                    Engine.frame();
                    Input.mousePosition += step;
                }
                Input.release();
                break;
            // Activating runs the revive script's Awake and OnEnable, and screen() then appends
            // its count.
            case "revive": revive.SetActive(true); break;
            case "watch": ads.ShowRewardedForRevive(); break;
            case "adtest": ads.TestHeyzap(); break;
            default: return commands;
        }
        // Every command ends with this frame, so a command that only calls a method still shows
        // that method's effects after one frame.
        Engine.frame();
        return screen();
    }

    public string screen()
    {
        var panels = new[] { ui.startPanel, ui.gamePanel, ui.endPanel }.Where(p => p.activeSelf).Select(p => p.name);
        var items = shop.grid.children.Select(t => t.GetComponent<SkinItem>())
            .Select(s => s.priceText.text + (s.buyButton.activeSelf ? " buy" : " select") + (s.tick.activeSelf ? "*" : ""));
        // Fields are joined by " | " in a fixed order; the tests split on it, taking the shop at
        // index 7 and the revive count as the last field.
        var line = $"{string.Join("+", panels)} | {ui.bestText.text} | score {ui.scoreText.text} | bullets {ui.bulletText.text} | gold {ui.goldText.text}"
            + $" | gun {manager.player.transform.position.y:0.00} | camera {Camera.main.transform.position.y:0.00}"
            + $" | shop {string.Join(", ", items)} | list {shop.grid.position.x:0},{shop.grid.position.y:0}";
        return revive.activeSelf ? line + " | revive " + revive.transform.children[0].GetComponent<TextMeshProUGUI>().text : line;
    }

    public static void Main()
    {
        var game = new Game();
        Console.WriteLine(game.screen());
        // Reads until the end of input and prints each command's result.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            // Only parse and index errors are caught and answered with the command list; any other
            // exception ends the program.
            try { Console.WriteLine(game.run(line)); }
            catch (Exception e) when (e is FormatException or IndexOutOfRangeException or ArgumentOutOfRangeException) { Console.WriteLine(commands); }
        }
    }
}
