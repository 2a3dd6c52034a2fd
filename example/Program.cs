// The host: plays Unity's part for the headless game. It boots the stand-in engine with the app
// delegate, as the first scene would, then reads one command a line from standard input.
using System;
using System.Globalization;
using System.Linq;
using TouchScript;
using UnityEngine;
using UnityEngine.SceneManagement;

Engine.Boot();
new GameObject("AppDelegate").AddComponent<AppDelegate>();

string line;
while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
    {
        continue;
    }

    try
    {
        if (!Run(words))
        {
            break;
        }
    }
    catch (Exception exception)
    {
        Console.WriteLine($"{line}: {exception.Message}");
    }
}

Engine.Shutdown();

static bool Run(string[] words)
{
    float Number(int index) => float.Parse(words[index], CultureInfo.InvariantCulture);

    // A name is the rest of the line; a pinch's ends before its factor.
    GameObject Target(int end = 0)
    {
        var name = string.Join(' ', words[1..^end]);
        return GameObject.Find(name) ?? throw new ArgumentException("no active object " + name);
    }

    switch (words[0])
    {
        case "wait":
            Engine.Run(Number(1));
            break;
        case "show":
            Show();
            break;
        case "tap":
            TouchManager.Tap(Target());
            break;
        case "touch":
            TouchManager.Touch(Target());
            break;
        case "move":
            TouchManager.Move(new Vector2(Number(1), Number(2)));
            break;
        case "release":
            TouchManager.Release();
            break;
        case "pinch":
            TouchManager.Pinch(Target(1), Number(words.Length - 1));
            break;
        case "back":
            Input.PressKey(KeyCode.Escape);
            break;
        case "pause":
        case "resume":
            Engine.Pause(words[0] == "pause");
            break;
        case "quit":
            return false;
        default:
            Console.WriteLine("unknown command " + words[0]);
            break;
    }

    // Each input runs one frame, so its effect is in place before the next command.
    if (words[0] is "tap" or "touch" or "move" or "release" or "pinch" or "back")
    {
        Engine.Frame();
    }

    return true;
}

static void Show()
{
    var camera = Game.Instance.WorldCamera;
    for (var i = 0; i < SceneManager.sceneCount; i++)
    {
        foreach (var root in SceneManager.GetSceneAt(i).GetRootGameObjects())
        {
            ShowTree(root.transform, root.name, camera);
        }
    }
}

static void ShowTree(Transform transform, string path, Camera camera)
{
    if (!transform.gameObject.activeSelf)
    {
        return;
    }

    var screen = camera.WorldToScreenPoint(transform.position);
    var label = transform.GetComponents<TextLabel>().FirstOrDefault();
    Console.WriteLine(FormattableString.Invariant($"{path} ({screen.x:0}, {screen.y:0})") + (label != null ? $" \"{label.Text}\"" : string.Empty));
    for (var i = 0; i < transform.childCount; i++)
    {
        ShowTree(transform.GetChild(i), path + "/" + transform.GetChild(i).name, camera);
    }
}
