/*
 * Creates every object the game's scripts expect in a Unity scene, sets their public fields by
 * hand, and then runs one PlayerLoop frame so Awake and Start see everything already wired. Three
 * private lists hold what the host needs later: canvases and texts feed Screen, and buttons pair
 * each pressable object with its typed command and action for Press and Screen. Command splits a
 * typed line and sends it to Wait, Tap, PlayerLoop.Pause or Press. Tap and Press each advance
 * frames afterwards, so the scripts react before Program prints Screen again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part, in place of Unity loading the game's scene: builds the objects that the
/// scripts' public fields name, wires them with the scene's data, and plays typed commands.
/// </summary>
public class Scene
{
    /// <summary>
    /// X centres of the four lanes, from left to right. Pack places the eight main blocks on them
    /// by index i % 4, and Screen files each block under whichever of these is nearest its x.
    /// </summary>
    public static readonly float[] Lanes = { -4, -1.3f, 1.3f, 4 };

    public readonly saver saver;
    public readonly SoundMaster sound;
    public readonly AdMobManager ads;
    public readonly UIScript ui;
    public readonly MenuButton menu;
    public readonly PlayerMovement player;
    public readonly SpawnerEnemy spawner;
    public readonly PackEnemy[] packs;
    public readonly DetailPass[] scenery;
    public readonly CopyRender copyRender;
    public readonly UnscaledAnim pulse;

    /// <summary>
    /// Only canvases made through Canvas are listed, and Screen prints them in the order they were
    /// made.
    /// </summary>
    private readonly List<GameObject> canvases = new List<GameObject>();
    private readonly List<Text> texts = new List<Text>();
    /// <summary>
    /// Command names repeat: ResetToMenu is on three canvases, Buying on two, and one object is
    /// registered twice. Press therefore takes the first entry whose object is showing and
    /// interactable.
    /// </summary>
    private readonly List<(GameObject button, string command, Action press)> buttons = new List<(GameObject, string, Action)>();

    public Scene(string dataFolder)
    {
        // This is set before any script exists, so anything that reads the save folder in the
        // first frame already sees the host's folder.
        Application.persistentDataPath = dataFolder;
        // Only the menu canvas starts active; the others start hidden.
        var menuCanvas = Canvas("MenuCanvas", true);
        var gameCanvas = Canvas("GameCanvas", false);
        var morteCanvas = Canvas("MorteCanvas", false);
        var upgradeCanvas = Canvas("UpgradeCanvas", false);
        var upgradeFromMenuCanvas = Canvas("UpgradeFromMenuCanvas", false);
        var tutorialCanvas = Canvas("TutorialCanvas", false);
        var rateCanvas = Canvas("rateCanvasApp", false);

        saver = Make<saver>("saver");
        sound = Make<SoundMaster>("sound");
        ads = Make<AdMobManager>("ads");
        var playGames = Make<PlayGamesScript>("playGames");
        // The object is made only so its script runs; no reference to it is kept.
        Make<ManagerScript>("manager");
        ui = Make<UIScript>("ui");
        menu = Make<MenuButton>("menu");
        player = Make<PlayerMovement>("player");
        spawner = Make<SpawnerEnemy>("spawner");
        // PlayerLoop skips inactive objects, so the spawner's scripts get no Awake, Start or
        // updates until something activates this object, which menu.spawner is given.
        spawner.gameObject.SetActive(false);

        saver.precos = new[] { 50, 100, 200, 300, 500, 750, 1000 };
        saver.pullSE = spawner;
        saver.pullMB = menu;
        saver.tutorial = tutorialCanvas;
        // The icons start hidden. Screen reports sound muted or vibration off exactly while these
        // objects are active.
        saver.imgBlockVibra = Make("vibration off icon", menuCanvas, false);
        sound.img1 = Make("mute icon", menuCanvas, false);
        sound.breakAudio = Make<AudioSource>("break");
        sound.clickAudio = Make<AudioSource>("click");
        sound.upgAudio = Make<AudioSource>("upgrade");
        ads.pullMB = menu;
        playGames.img = Make<Image>("sign-in icon", menuCanvas);

        // Each button is a child of its canvas, so Press accepts it only while that canvas is
        // active as well.
        Button(menuCanvas, "StartButton", menu.StartButton);
        Button(menuCanvas, "UpgradeButton", menu.UpgradeButton);
        Button(menuCanvas, "UpgradeBoostedButton", menu.UpgradeBoostedButton);
        Button(menuCanvas, "Tutorial", menu.Tutorial);
        Button(menuCanvas, "VolumeAll", sound.VolumeAll);
        Button(menuCanvas, "turnVibrate", saver.turnVibrate);
        Button(menuCanvas, "ShowLeaderboardsUI", PlayGamesScript.ShowLeaderboardsUI);
        Button(menuCanvas, "ResetSave", saver.ResetSave);
        Button(gameCanvas, "ResetButton", menu.ResetButton);
        // The argument stays in the command after a space, and Command rejoins words with single
        // spaces, so typing "showVideo 0" reaches this entry.
        pulse = Button(morteCanvas, "showVideo 0", () => ads.showVideo(0)).AddComponent<UnscaledAnim>();
        var doublePointButton = Button(upgradeCanvas, "showVideo 1", () => ads.showVideo(1));
        // This second entry shares the showVideo 1 object, so hiding that object or making it
        // non-interactable blocks both DoublePoints and showVideo 1.
        buttons.Add((doublePointButton, "DoublePoints", menu.DoublePoints));
        // saver gets the Button component whose interactable flag Press and Screen check for both
        // entries on that object.
        saver.doublePointsButton = doublePointButton.GetComponent<Button>();
        Button(upgradeFromMenuCanvas, "ResetToMenu", menu.ResetToMenu);
        Button(tutorialCanvas, "ResetToMenu", menu.ResetToMenu);
        // The argument is fixed inside the lambda; the typed commands are "RateApp true" and
        // "RateApp false".
        Button(rateCanvas, "RateApp true", () => menu.RateApp(true));
        Button(rateCanvas, "RateApp false", () => menu.RateApp(false));

        menu.player = player;
        menu.GameCanvas = gameCanvas;
        menu.MenuCanvas = menuCanvas;
        menu.MorteCanvas = morteCanvas;
        menu.UpgradeCanvas = upgradeCanvas;
        menu.UpgradeFromMenuCanvas = upgradeFromMenuCanvas;
        menu.spawner = spawner.gameObject;
        menu.doublePointButton = doublePointButton;
        // Both Buying buttons share one name. If both showed, Press would take the menu one,
        // because it is registered first.
        menu.upgButtonMenu = Button(upgradeFromMenuCanvas, "Buying", saver.Buying);
        menu.upgButtonAfter = Button(upgradeCanvas, "Buying", saver.Buying);
        Button(upgradeCanvas, "RestartButton", menu.RestartButton);
        Button(upgradeCanvas, "ResetToMenu", menu.ResetToMenu);
        menu.TutorialCanvas = tutorialCanvas;
        menu.rateCanvasApp = rateCanvas;
        // Label parents each text to its canvas, and that parent is how Screen lists the text
        // under the canvas.
        menu.menuTotal = Label(upgradeFromMenuCanvas, "menuTotal");
        menu.menuPowerUp = Label(upgradeFromMenuCanvas, "menuPowerUp");
        menu.menuCost = Label(upgradeFromMenuCanvas, "menuCost");
        menu.afterScore = Label(upgradeCanvas, "afterScore");
        menu.afterPowerUp = Label(upgradeCanvas, "afterPowerUp");
        menu.afterTotal = Label(upgradeCanvas, "afterTotal");
        menu.afterGained = Label(upgradeCanvas, "afterGained");
        menu.afterCost = Label(upgradeCanvas, "afterCost");
        // barra is not a Label, so it is not in texts; Screen prints its fillAmount separately
        // while MorteCanvas is active.
        menu.barra = Make<Image>("barra", morteCanvas);
        ui.pointsText = Label(upgradeCanvas, "pointsText");

        player.buttonMorte = morteCanvas;
        player.cam = Make<Camera>("camera");
        // A tap at X Y casts along +z from the camera's z, so here the ray starts at (X, Y, -10).
        player.cam.transform.position = new Vector3(0, 1, -10);
        player.animClick1 = Make<Animator>("click 1");
        player.animClick2 = Make<Animator>("click 2");
        player.pullMB = menu;
        // As a trigger, any overlap with another active collider raises OnTriggerEnter and
        // OnTriggerStay on the player's scripts.
        Box(player.gameObject, new Vector3(1, .5f, 1), true);

        spawner.scoreText = Label(gameCanvas, "scoreText");
        spawner.baseclickText = Label(gameCanvas, "baseclickText");
        spawner.pontosRoundText = Label(upgradeCanvas, "pontosRoundText");
        // Index n-1 holds n in the min table and 3n in the max table: at index 9, min is 10 and
        // max is 30.
        spawner.clickRangeMin = Enumerable.Range(1, 100).ToArray();
        spawner.clickRangeMax = Enumerable.Range(1, 100).Select(n => 3 * n).ToArray();
        spawner.block = Make("block", null, false);
        spawner.changer = Make("changer", null, false);
        spawner.particles = Enumerable.Range(0, 4).Select(i => Particles("particles " + i)).ToArray();
        spawner.starDeleters = Enumerable.Range(0, 2).Select(i => StarDeleter("star deleter " + i)).ToArray();
        // spawner.packs gets the same four inactive objects that Screen reads, so whatever the
        // spawner does to them shows in the lane line.
        packs = Enumerable.Range(0, 4).Select(i => Pack("pack " + i)).ToArray();
        spawner.packs = packs.Select(p => p.gameObject).ToArray();

        // There are three pieces, 30 units apart along z at x 7. Each has a Rigidbody, so the
        // physics step moves it by its velocity.
        scenery = new[] { 0f, 30f, 60f }.Select(z => Scenery(z)).ToArray();
        // The glow object is a child of the first pack, and it copies from the renderer of that
        // pack's first block.
        copyRender = Make<CopyRender>("glow", packs[0].gameObject);
        copyRender.gameObject.AddComponent<MeshRenderer>();
        copyRender.whoCopy = packs[0].blocks[0].GetComponent<MeshRenderer>();

        // Every field is set before this frame, which runs Awake and Start only for scripts that
        // are active now; the others wait until they are activated.
        PlayerLoop.Frame();
    }

    /// <summary>
    /// A null parent leaves the object at the top. Transform.position adds the parent's position,
    /// so children move with their parent.
    /// </summary>
    private static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var made = new GameObject(name);
        made.transform.parent = parent?.transform;
        made.SetActive(active);
        return made;
    }

    /// <summary>
    /// The object carries the name; the component reads it through gameObject.
    /// </summary>
    private static T Make<T>(string name, GameObject parent = null) where T : Component, new() =>
        Make(name, parent).AddComponent<T>();

    /// <summary>
    /// Colliders here are axis-aligned boxes centred on their object, and size is the full extent:
    /// a size x of 12 reaches 6 units either side.
    /// </summary>
    private static void Box(GameObject owner, Vector3 size, bool isTrigger)
    {
        var box = owner.AddComponent<Collider>();
        box.size = size;
        box.isTrigger = isTrigger;
    }

    private GameObject Canvas(string name, bool active)
    {
        var canvas = Make(name, null, active);
        canvases.Add(canvas);
        return canvas;
    }

    private Text Label(GameObject canvas, string name)
    {
        var text = Make<Text>(name, canvas);
        texts.Add(text);
        return text;
    }

    /// <summary>
    /// The object is named after its command. Press and Screen find it only through its tuple in
    /// buttons.
    /// </summary>
    private GameObject Button(GameObject canvas, string command, Action press)
    {
        var button = Make(command, canvas);
        button.AddComponent<Button>();
        buttons.Add((button, command, press));
        return button;
    }

    private static GameObject Particles(string name)
    {
        var particles = Make<ParticleSystem>(name).gameObject;
        particles.AddComponent<Renderer>();
        return particles;
    }

    private static GameObject StarDeleter(string name)
    {
        // The deleter starts inactive. Once active, its 12x10x4 trigger overlaps anything within 6
        // units in x, 5 in y and 2 in z, plus that collider's own half-size.
        var deleter = Make(name, null, false);
        deleter.AddComponent<PowerUps>().partcBig = Particles(name + " burst");
        Box(deleter, new Vector3(12, 10, 4), true);
        return deleter;
    }

    /// <summary>
    /// Eight blocks in two rows over the four lanes, nine extras (their places as the layouts
    /// leave them) and a "move" trigger across the lanes behind the blocks.
    /// </summary>
    private static PackEnemy Pack(string name)
    {
        var pack = Make(name, null, false);
        pack.transform.position = new Vector3(0, 15.2f, 56.45f);
        // This Rigidbody has no constraints, so the pack moves by its velocity and carries every
        // child block with it.
        pack.AddComponent<Rigidbody>();
        var script = pack.AddComponent<PackEnemy>();
        script.imgFloor = Make("floor", pack, false);
        // Blocks 0-3 form the lower row and 4-7 the upper row. numPos is the 1-based lane: block 6
        // is upper, at x 1.3, with numPos 3.
        script.blocks = Enumerable.Range(0, 8).Select(i => Block(pack, i % 4 + 1, i >= 4, 0, Lanes[i % 4])).ToArray();
        var extraX = new[] { -1.3f, -2.65f, 2.65f, -1.3f, 2.65f, -1.3f, 3.3f, -4, 4 };
        var extraType = new[] { 1, 2, 2, 1, 1, 3, 3, 3, 3 };
        // Each extra takes numPos 0, the lower row, and the type and x at its own index: extra 6
        // is type 3 at x 3.3.
        script.extras = Enumerable.Range(0, 9).Select(i => Block(pack, 0, false, extraType[i], extraX[i])).ToArray();
        var move = Make("move", pack);
        move.tag = "move";
        move.transform.localPosition = new Vector3(0, 0, 3);
        // The trigger is 3 units further along z than the pack and spans 12 units of x, covering
        // all four lanes.
        Box(move, new Vector3(12, 2, 1), true);
        return script;
    }

    private static GameObject Block(GameObject pack, int numPos, bool upper1, int typeBlock, float x)
    {
        var block = Make("block", pack, false);
        block.tag = "block";
        block.transform.localPosition = new Vector3(x, upper1 ? 2.92f : .97f, .97f);
        // All axes are frozen, so the physics step never moves a block on its own; blocks move
        // only with their pack.
        block.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
        // The box is not a trigger, so two overlapping blocks raise nothing; a block reacts only
        // to trigger boxes such as the player's or the move box.
        Box(block, new Vector3(2.4f, 1.9f, 1), false);
        var enemy = block.AddComponent<Enemy>();
        enemy.numPos = numPos;
        enemy.upper1 = upper1;
        enemy.typeBlock = typeBlock;
        enemy.rend = block.AddComponent<MeshRenderer>();
        // Screen prints tm.text as the block's hp.
        enemy.tm = block.AddComponent<TextMesh>();
        return block;
    }

    private static DetailPass Scenery(float z)
    {
        var piece = Make<DetailPass>("scenery");
        piece.transform.position = new Vector3(7, .05f, z);
        piece.gameObject.AddComponent<Rigidbody>();
        return piece;
    }

    /// <summary>Runs one typed command: NAME [ARG], tap X Y [X2 Y2], wait N or pause.</summary>
    public void Command(string line)
    {
        // Empty entries are removed, so extra spaces are harmless. "wait" with a missing or
        // non-numeric count throws. Tap numbers use "." as the decimal point whatever the system
        // culture.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        switch (words[0])
        {
            case "wait":
                Wait(int.Parse(words[1]));
                break;
            case "tap":
                Tap(words.Skip(1).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray());
                break;
            case "pause":
                PlayerLoop.Pause();
                break;
            default:
                // Rejoining the words with single spaces lets "RateApp  true" match "RateApp
                // true".
                Press(string.Join(" ", words));
                break;
        }
    }

    public void Wait(int frames)
    {
        // One frame is 0.02 s of game time at time scale 1, so "wait 50" is one second.
        for (int i = 0; i < frames; i++) PlayerLoop.Frame();
    }

    /// <summary>One or two fingers touch the screen; on an interstitial, the touch closes it.</summary>
    public void Tap(params float[] xy)
    {
        // While an interstitial is up, a tap only closes it and no touch reaches the game.
        if (InterstitialAd.onScreen != null)
        {
            InterstitialAd.onScreen.Close();
            return;
        }
        // The numbers pair into points, and a trailing odd one is dropped: "tap 1 2 3" touches
        // only (1, 2). In the first frame Update sees each touch begin, and in the second it sees
        // the touch end.
        Input.SetTouches(Enumerable.Range(0, xy.Length / 2).Select(i => new Vector2(xy[2 * i], xy[2 * i + 1])).ToArray());
        Wait(2);
    }

    /// <summary>Presses the button wired to the command, if one shows and can be pressed.</summary>
    public void Press(string command)
    {
        // When nothing matches, FirstOrDefault over the tuples gives one whose fields are all
        // null, so press is null.
        var (_, _, press) = buttons.FirstOrDefault(b => b.command == command && b.button.activeInHierarchy && b.button.GetComponent<Button>().interactable);
        if (press == null || InterstitialAd.onScreen != null)
        {
            Console.WriteLine("no button " + command + " on the screen");
            return;
        }
        press();
        // One frame lets the scripts react before the screen is printed.
        Wait(1);
    }

    /// <summary>The active canvases with their texts, the icons, and the nearest block in each lane.</summary>
    public string Screen()
    {
        var screen = new StringBuilder();
        // activeSelf is enough here because every canvas sits at the top of the hierarchy.
        foreach (var canvas in canvases.Where(c => c.activeSelf))
        {
            screen.Append("== " + canvas.name + " ==");
            foreach (var text in texts.Where(t => t.transform.parent == canvas.transform))
            {
                screen.Append(" | " + text.name + ": " + text.text.Replace('\n', ' '));
            }
            if (canvas == menu.MorteCanvas) screen.Append(" | bar: " + menu.barra.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
            // Hidden buttons are left out. A button that shows but is not interactable appears in
            // parentheses; a bracketed one is one that Press accepts, unless an interstitial is
            // up.
            foreach (var (button, command, _) in buttons.Where(b => b.button.transform.parent == canvas.transform && b.button.activeSelf))
            {
                screen.Append(button.GetComponent<Button>().interactable ? " [" + command + "]" : " (" + command + ")");
            }
            screen.AppendLine();
        }
        screen.AppendLine("sound " + (sound.img1.activeSelf ? "muted" : "on") + ", vibration " + (saver.imgBlockVibra.activeSelf ? "off" : "on")
            + (Time.timeScale == 0 ? ", time stopped" : "") + (InterstitialAd.onScreen != null ? ", interstitial on screen (tap to close)" : ""));
        // A block under an inactive pack is inactive in the hierarchy too, so only blocks in
        // active packs count.
        var blocks = packs.SelectMany(p => p.blocks.Concat(p.extras)).Where(b => b.activeInHierarchy).ToList();
        screen.AppendLine("lanes: " + string.Join(" | ", Lanes.Select(lane =>
        {
            // Each block goes to the lane nearest its x; a block at x 3.3 belongs to lane 4.
            // Within a lane, the block with the smallest z is shown.
            var nearest = blocks.Where(b => Lanes.OrderBy(l => Math.Abs(l - b.transform.position.x)).First() == lane).OrderBy(b => b.transform.position.z).FirstOrDefault();
            return lane.ToString(CultureInfo.InvariantCulture) + ": " + (nearest == null ? "-" : "z " + nearest.transform.position.z.ToString("0.0", CultureInfo.InvariantCulture) + " hp " + nearest.GetComponent<Enemy>().tm.text);
        })));
        return screen.ToString();
    }
}
