// The host: it plays the part of the Unity player. It creates the scene objects that the game looks up, runs
// frames, and reads commands from standard input, one a line:
//   wait S       run S seconds of frames
//   click X Y    press the pointer at screen pixel X,Y for one frame, then release it for one
//   button NAME  click the Button of the active object named NAME
//   drag NAME X1 Y1 X2 Y2  on the EventTrigger of the active object named NAME, begin a drag with the pointer at
//                screen pixel X1,Y1, drag to X2,Y2 and end it there, in one frame
//   look         print each active object: its path, position, and text, sprite or sound
// End of input quits. With the argument BelriniaAdsTest it shows the ad test screen instead of the game.
using System;
using System.Globalization;
using System.Text;
using TelbeBex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    private static readonly string[] AdsTestButtons = { "ShowIcon", "ShowInsert", "ShowReward", "CloseIcon", "CloseInsert", "CloseReward" };

    public static void Main(string[] _args)
    {
        Console.OutputEncoding = new UTF8Encoding(false);
        if (_args.Length > 0 && _args[0] == "BelriniaAdsTest")
        {
            CreateAdsTestScreen();
        }
        else
        {
            CreateGameScene();
        }
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Run(line);
        }
        Engine.Quit();
    }

    private static void CreateCamera()
    {
        var camera = new GameObject("Main Camera").AddComponent<Camera>();
        camera.orthographicSize = 6;
    }

    public static void CreateGameScene()
    {
        CreateCamera();
        new GameObject("bgGame").AddComponent<SpriteRenderer>();
        new GameObject("GameScenebg").AddComponent<SpriteRenderer>();
        new GameObject("fayuanImage").transform.position = new Vector3(0, 5.5f, 0);
        new GameObject("App").AddComponent<App>();
    }

    public static void CreateAdsTestScreen()
    {
        CreateCamera();
        var screen = new GameObject("BelriniaAdsTest");
        var text = new GameObject("Text");
        text.transform.SetParent(screen.transform);
        var test = screen.AddComponent<BelriniaAdsTest>();
        test.text = text.AddComponent<Text>();
        foreach (string name in AdsTestButtons)
        {
            var button = new GameObject(name);
            button.transform.SetParent(screen.transform);
            var method = typeof(BelriniaAdsTest).GetMethod(name);
            button.AddComponent<Button>().onClick.AddListener(() => method.Invoke(test, null));
        }
    }

    public static void Run(string _command)
    {
        string[] parts = _command.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
        {
            return;
        }
        switch (parts[0])
        {
            case "wait":
                int frames = (int)Math.Round(Number(parts[1]) / Engine.FrameTime);
                for (int i = 0; i < frames; i++)
                {
                    Engine.Frame();
                }
                break;
            case "click":
                float x = Number(parts[1]);
                float y = Number(parts[2]);
                Input.SimulatePointer(x, y, true);
                Engine.Frame();
                Input.SimulatePointer(x, y, false);
                Engine.Frame();
                break;
            case "button":
                GameObject target = GameObject.Find(parts[1]);
                Button button = target != null ? target.GetComponent<Button>() : null;
                if (button != null)
                {
                    button.onClick.Invoke();
                }
                else
                {
                    Console.WriteLine("no active button named " + parts[1]);
                }
                break;
            case "drag":
                GameObject dragged = GameObject.Find(parts[1]);
                EventTrigger trigger = dragged != null ? dragged.GetComponent<EventTrigger>() : null;
                if (trigger != null)
                {
                    var from = new Vector2(Number(parts[2]), Number(parts[3]));
                    var to = new Vector2(Number(parts[4]), Number(parts[5]));
                    trigger.OnBeginDrag(new PointerEventData { position = from });
                    trigger.OnDrag(new PointerEventData { position = to });
                    trigger.OnEndDrag(new PointerEventData { position = to });
                    Engine.Frame();
                }
                else
                {
                    Console.WriteLine("no active EventTrigger named " + parts[1]);
                }
                break;
            case "look":
                Console.WriteLine($"--- look at {Time.time:F2} s");
                foreach (GameObject go in Engine.SceneObjects)
                {
                    if (go.transform.parent == null)
                    {
                        Look(go.transform, go.name);
                    }
                }
                break;
            default:
                Console.WriteLine("unknown command: " + _command);
                break;
        }
    }

    private static float Number(string _text) => float.Parse(_text, CultureInfo.InvariantCulture);

    private static void Look(Transform _transform, string _path)
    {
        GameObject go = _transform.gameObject;
        if (!go.activeInHierarchy)
        {
            return;
        }
        var line = new StringBuilder(_path + " " + _transform.position);
        var text = go.GetComponent<Text>();
        var textMesh = go.GetComponent<TextMesh>();
        var sprite = go.GetComponent<SpriteRenderer>()?.sprite ?? go.GetComponent<Image>()?.sprite;
        var texture = go.GetComponent<RawImage>()?.texture;
        var audio = go.GetComponent<AudioSource>();
        if (text != null) line.Append(" text \"" + text.text + "\"");
        if (textMesh != null) line.Append(" text \"" + textMesh.text + "\"");
        if (sprite != null) line.Append(" sprite " + sprite.name);
        if (texture != null) line.Append(" texture " + texture.name);
        if (audio != null) line.Append(" sound " + audio.clip?.name + (audio.isPlaying ? " playing" : " stopped"));
        if (go.GetComponent<Button>() != null) line.Append(" [button]");
        Console.WriteLine(line);
        foreach (Transform child in _transform)
        {
            Look(child, _path + "/" + child.name);
        }
    }
}
