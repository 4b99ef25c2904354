/*
 * Runs the game without Unity's player. Boot clears the host, registers the two scene builders in
 * build order and lets one frame load StartScene; Main then hands each line of standard input to
 * Command until input ends. Command turns "click NAME", "tap", "drag DX", "run SECONDS" and "show"
 * into button clicks, touch events, frames or a printout. The builders wire components and button
 * handlers by hand and keep a few transforms in static fields. Show tests those fields with the
 * bool conversion, which is false once a scene change has destroyed their objects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Lean.Touch;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds StartScene and GameScene as their scene files would, starts StartScene and
/// reads typed commands, one a line.
/// </summary>
public static class Program
{
    // How far the lanes lie from the tunnel's axis; a lane is 45 degrees.
    private const float LANE_RADIUS = 3f;

    /// <summary>
    /// Each of these is set when its scene is built and never cleared, so after a scene change it
    /// may still refer to a destroyed object.
    /// </summary>
    private static Button mSoundButton;
    private static Transform mButtonBar;
    private static Transform mLogo;
    private static Transform mElements;
    private static Transform mTunnel;

    public static void Main()
    {
        Boot();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Command(line);
        }
    }

    public static void Boot()
    {
        // Reset comes first so that objects, settings, tweens and timers from an earlier run do
        // not carry into this one.
        Host.Reset();
        // The order of the AddScene calls gives the build indices: StartScene is 0 and GameScene
        // is 1.
        SceneManager.AddScene("StartScene", BuildStartScene);
        SceneManager.AddScene("GameScene", BuildGameScene);
        SceneManager.LoadScene(0);
        // LoadScene only marks the scene as pending. The load runs at the end of this frame, so
        // StartScene exists before the first command is read.
        Host.Frame();
    }

    public static void Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // The key is the first word joined to the word count, so "drag -40" becomes "drag2", "tap"
        // becomes "tap1", and a blank line gives the empty key. A known word with the wrong number
        // of arguments falls to the default error.
        string command = words.Length == 0 ? string.Empty : words[0] + words.Length;
        float number = 0;
        // Any other two-word command needs an invariant-culture number. "run 1,5" or "drag left"
        // becomes "?" and reports an error instead of acting with 0.
        if (command != "click2" && words.Length == 2 && !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number))
        {
            command = "?";
        }
        // Only a click carries a name to look up, and words[1] exists only on two-word lines.
        Button button = command == "click2" ? FindButton(words[1]) : null;
        switch (command)
        {
            case "click2":
                if (button == null)
                {
                    Console.WriteLine("error: no button " + words[1] + " on screen");
                    return;
                }
                button.onClick.Invoke();
                break;
            case "tap1":
                LeanTouch.Tap();
                break;
            case "drag2":
                LeanTouch.Drag(number);
                break;
            case "run2":
                // Host.Run has already stepped round(seconds / 0.02) frames, for example 50 for
                // "run 1", so no extra frame follows.
                Host.Run(number);
                return;
            case "show1":
                Show();
                return;
            case "":
                return;
            default:
                Console.WriteLine("error: unknown command \"" + line.Trim() + "\"; commands: click NAME, tap, drag DX, run SECONDS, show");
                return;
        }
        // A click, tap or drag is followed by exactly one frame. This lets destroys, pending scene
        // loads and new scripts' Start take effect before the next command.
        Host.Frame();
    }

    private static IEnumerable<GameObject> All()
    {
        // Yields every object under each root, inactive ones included, depth first with each
        // parent before its children.
        return SceneManager.GetActiveScene().GetRootGameObjects().SelectMany(g => Tree(g.transform));
    }

    private static IEnumerable<GameObject> Tree(Transform t)
    {
        return new[] { t.gameObject }.Concat(Enumerable.Range(0, t.childCount).SelectMany(i => Tree(t.GetChild(i))));
    }

    // On screen: active, and neither it nor a parent scaled to nothing.
    private static Button FindButton(string name)
    {
        // The first object in tree order that has this name, is on screen and has a Button wins.
        // For example, while ButtonBar is scaled to x 0, "setSound" cannot be clicked even though
        // it is active.
        return All().Where(g => g.name == name && g.activeInHierarchy && Scaled(g.transform)).Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b != null);
    }

    private static bool Scaled(Transform t)
    {
        // Only the x scale is checked. The walk ends true at a root, whose parent is null.
        return t == null || t.localScale.x != 0 && Scaled(t.parent);
    }

    public static int Lane(Transform t)
    {
        // The z angle, between 0 and 360, is divided into 45-degree lanes and rounded, with 8
        // wrapped to 0. For example, 350 degrees gives 7.78, which rounds to 8 and so is lane 0.
        // An angle of 67.5 gives 1.5, which Math.Round takes to the even 2.
        return (int)Math.Round(t.eulerAngles.z / 45) % 8;
    }

    public static TextMeshPro CountText(Transform t)
    {
        // Throws if the object has no child named CountText, since Find then gives null.
        return t.Find("CountText").GetComponent<TextMeshPro>();
    }

    // The lane objects of the rows, one under each element.
    public static IEnumerable<Transform> RowElements()
    {
        // Assumes each child of Elements has at least one child, as MakeElement gives, and takes
        // child 0 as its lane object.
        return Enumerable.Range(0, mElements.childCount).Select(i => mElements.GetChild(i).GetChild(0));
    }

    private static void Show()
    {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name + (Phone.BannerShown ? ", banner ad shown" : ", no banner ad"));
        // Only objects active in the hierarchy are listed.
        List<GameObject> shown = All().Where(g => g.activeInHierarchy).ToList();
        foreach (GameObject go in shown.Where(g => g.name.EndsWith("Panel")))
        {
            Console.WriteLine("panel " + go.name);
        }
        foreach (GameObject go in shown.Where(g => g.GetComponent<TextMeshProUGUI>() != null))
        {
            Console.WriteLine("text " + go.name + ": " + go.GetComponent<TextMeshProUGUI>().text);
        }
        // The sound, bar and logo lines appear only while StartScene's objects are alive; all
        // three fields come from the same build.
        if (mSoundButton)
        {
            Console.WriteLine("sound " + (mSoundButton.transform.Find("Off").gameObject.activeSelf ? "off" : "on"));
            Console.WriteLine("button bar scale " + mButtonBar.localScale.x.ToString("0.##", CultureInfo.InvariantCulture));
            Console.WriteLine("logo angle " + mLogo.eulerAngles.z.ToString("0", CultureInfo.InvariantCulture));
        }
        if (!mElements)
        {
            return;
        }
        // With no snake head on screen, headZ stays float.MinValue and every row is printed.
        GameObject head = shown.FirstOrDefault(g => g.CompareTag(Tags.SnakeHead));
        float headZ = head ? head.transform.position.z : float.MinValue;
        if (head)
        {
            Console.WriteLine("snake " + CountText(head.transform).text + ", head in lane " + Lane(head.transform)
                + " at z " + headZ.ToString("0.0", CultureInfo.InvariantCulture));
        }
        Console.WriteLine("tunnel rings " + mTunnel.childCount + ", from z " + mTunnel.GetChild(0).position.z);
        // Only elements ahead of the head are listed. They are grouped into rows by z rounded to a
        // whole unit (47.6 and 48.2 both fall in row 48) and ordered by lane within each row.
        foreach (IGrouping<float, Transform> row in RowElements().Where(e => e.position.z > headZ).GroupBy(e => (float)Math.Round(e.position.z)))
        {
            Console.WriteLine("row at z " + row.Key + ": " + string.Join(", ", row.OrderBy(Lane).Select(e => "lane " + Lane(e) + " " + e.name + " "
                + CountText(e).text)));
        }
    }

    private static GameObject Make(string name, Transform parent)
    {
        // A null parent gives a root object, which GetRootGameObjects, and so All, will find.
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        return go;
    }

    private static Button MakeButton(string name, Transform parent, UnityAction handler)
    {
        Button button = Make(name, parent).AddComponent<Button>();
        button.onClick.AddListener(handler);
        return button;
    }

    private static TextMeshProUGUI MakeText(string name, Transform parent, string text)
    {
        TextMeshProUGUI t = Make(name, parent).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    private static void BuildStartScene()
    {
        // The button names here are the ones "click NAME" takes, and each button calls the
        // StartSceneUI method handed to it.
        StartSceneUI ui = Make("StartSceneUI", null).AddComponent<StartSceneUI>();
        Transform canvas = Make("Canvas", null).transform;
        mLogo = Make("Logo", canvas).transform;
        RotateForevery rotate = mLogo.gameObject.AddComponent<RotateForevery>();
        rotate.angles = new Vector3(0, 0, 90);
        rotate.speedTime = 1;
        MakeButton("startGame", canvas, ui.startGame);
        MakeButton("toggleButtonBar", canvas, ui.toggleButtonBar);
        // Made with a RectTransform because buttonBarTransform takes one, and the cast below would
        // fail on a plain Transform.
        mButtonBar = new GameObject("ButtonBar", typeof(RectTransform)).transform;
        mButtonBar.SetParent(canvas);
        ui.buttonBarTransform = (RectTransform)mButtonBar;
        mSoundButton = ui.soundButton = MakeButton("setSound", mButtonBar, ui.setSound);
        // Off starts inactive, so the sound shows as on until the setting says otherwise.
        Make("Off", mSoundButton.transform).SetActive(false);
        MakeButton("removeAD", mButtonBar, ui.removeAD);
        MakeButton("restore", mButtonBar, ui.restore);
        MakeButton("RateGame", mButtonBar, ui.RateGame);
        MakeButton("showLeaderborad", mButtonBar, ui.showLeaderborad);
        MakeButton("shareGame", mButtonBar, ui.shareGame);
    }

    // A row element: its child in the lane, tagged, with a collider and a CountText; the ball's child is turned
    // back the 67.5 degrees that CreateBlockandBall adds.
    private static GameObject MakeElement(string name, string child, float radius, float turn, Transform prefabs)
    {
        GameObject element = Make(name, prefabs);
        GameObject go = Make(child, element.transform);
        go.tag = child == "ball" ? Tags.Ball : Tags.Block;
        // The lane object is turned back by turn about z and placed LANE_RADIUS from the axis
        // along that turn. With turn 0 it sits at (0, -3, 0); the ball's 67.5 puts it near (-2.77,
        // -1.15, 0), still 3 from the axis.
        go.transform.localRotation = Quaternion.Euler(0, 0, -turn);
        go.transform.localPosition = go.transform.localRotation * new Vector3(0, -LANE_RADIUS, 0);
        go.AddComponent<SphereCollider>().radius = radius;
        Make("CountText", go.transform).AddComponent<TextMeshPro>();
        return element;
    }

    private static void BuildGameScene()
    {
        // The prefabs, kept out of play under an inactive object.
        Transform prefabs = Make("Prefabs", null).transform;
        // Objects under this inactive parent get no Awake or OnEnable and stay out of physics and
        // Show. Copies made from them keep their own active flag, which is set, so clones come out
        // active.
        prefabs.gameObject.SetActive(false);
        GameObject snakeBall = Make("SnakeBall", prefabs);
        snakeBall.AddComponent<Rigidbody>();
        SphereCollider collider = snakeBall.AddComponent<SphereCollider>();
        // The snake ball's collider sits LANE_RADIUS below its origin, the same distance as the
        // lane objects. It starts disabled, so it takes part in no overlaps until it is enabled.
        collider.center = new Vector3(0, -LANE_RADIUS, 0);
        collider.enabled = false;
        Make("CountText", snakeBall.transform).AddComponent<TextMeshPro>().gameObject.SetActive(false);
        GameObject cylinder = Make("Cylinder", prefabs);

        CreateBlockandBall elements = Make("Elements", null).AddComponent<CreateBlockandBall>();
        elements.BlockPrefabs = new[] { MakeElement("Block", "block", 1f, 0, prefabs) };
        elements.BallPrefabs = MakeElement("Ball", "ball", 0.5f, 67.5f, prefabs);
        mElements = elements.transform;

        mTunnel = Make("Tunnel", null).transform;
        mTunnel.gameObject.AddComponent<CreateCylinder>().CylinderPrefabs = cylinder;
        // Four rings start at z 0, 12, 24 and 36.
        for (int z = 0; z <= 36; z += 12)
        {
            Make("Cylinder", mTunnel).transform.localPosition = new Vector3(0, 0, z);
        }

        GameLogic logic = Make("GameLogic", null).AddComponent<GameLogic>();
        logic.SnakeHeadPrefabs = snakeBall;
        logic.ExplodeEffect = Make("Explosion", prefabs);
        logic.addCoinSound = Resources.Load<AudioClip>("coin");
        logic.addScoreSound = Resources.Load<AudioClip>("score");
        logic.gameOverSound = Resources.Load<AudioClip>("gameover");

        Transform canvas = Make("Canvas", null).transform;
        logic.scoreText = MakeText("Score", canvas, "0");
        logic.scoreText.gameObject.SetActive(false);
        logic.gameStartPanel = Make("StartPanel", canvas);
        MakeText("Hint", logic.gameStartPanel.transform, "Swipe to start");

        logic.gameContinuePanel = Make("ContinuePanel", canvas);
        logic.timeCountDownText = MakeText("CountDown", logic.gameContinuePanel.transform, "5");
        logic.continueBtnBg = MakeButton("WatchVideoContinueGame", logic.gameContinuePanel.transform, logic.WatchVideoContinueGame).transform;
        // The continue and game-over panels start hidden, so only StartPanel, with its hint, shows
        // when the scene opens.
        logic.gameContinuePanel.SetActive(false);

        logic.gameOverPanel = Make("GameOverPanel", canvas);
        Transform over = logic.gameOverPanel.transform;
        logic.gameOverScoreText = MakeText("GameOverScore", over, "0");
        logic.bestScoreText = MakeText("BestScore", over, "0");
        MakeButton("RestartGame", over, logic.RestartGame);
        MakeButton("BackToStartScene", over, logic.BackToStartScene);
        MakeButton("RateGame", over, logic.RateGame);
        MakeButton("showLeaderborad", over, logic.showLeaderborad);
        MakeButton("shareGame", over, logic.shareGame);
        logic.gameOverPanel.SetActive(false);
    }
}
