/*
 * Plays the Main scene from typed commands. Start marks the platform as Android, registers the
 * scene builder and requests the scene. The engine builds the scene only when the first frame
 * runs, so a wait must come before any command that looks for an object. Execute picks the action
 * from a line's first word and takes the second word as its argument.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part, which Unity does on the phone: it loads the Main scene and plays it, one
/// typed command at a time.
/// </summary>
public static class Host
{
    public static void Start()
    {
        Application.platform = RuntimePlatform.Android;
        MainScene.Register();
        SceneManager.LoadScene("Main");
    }

    public static void Execute(string line)
    {
        // Runs of spaces give no empty words, so "click  Play" still works, and a blank line does
        // nothing.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        string arg = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "wait":
                // For example, "wait 1" runs Math.Round(1 / (1/60)) = 60 frames. A missing number
                // makes float.Parse throw a FormatException, which the read loop prints.
                Engine.RunSeconds(float.Parse(arg, CultureInfo.InvariantCulture));
                break;
            case "click":
                var target = Find(arg);
                // A click runs the object's pointer-down handlers, then its pointer-up handlers,
                // then its Button listeners. An object without a Button gets only the pointer
                // events.
                PointerDown(target);
                PointerUp(target);
                target.GetComponent<Button>()?.onClick.Invoke();
                break;
            case "hold":
                PointerDown(Find(arg));
                break;
            case "release":
                PointerUp(Find(arg));
                break;
            case "swipe":
                var slideShow = Find(arg).GetComponent<BallSlideShow>();
                // The drag goes from x 0 to the x given as the third word, so "swipe BallPanel
                // -300" ends the drag 300 to the left of where it began.
                Input.mousePosition = Vector3.zero;
                slideShow.OnBeginDrag();
                Input.mousePosition = new Vector3(float.Parse(words[2], CultureInfo.InvariantCulture), 0, 0);
                slideShow.OnEndDrag();
                break;
            case "key":
                // The key counts as released only during the next frame, because every frame
                // clears keysUp, so a wait must follow. An unknown key name gives an
                // ArgumentException.
                Input.keysUp.Add(Enum.Parse<KeyCode>(arg));
                break;
            case "pause":
            case "resume":
                // pause sends true and resume sends false to OnApplicationPause(bool) on every
                // active behaviour.
                Engine.SendToAll("OnApplicationPause", words[0] == "pause");
                break;
            case "show":
                Console.WriteLine(Show());
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }

    /// <summary>The active screens, every active text with its value, the time scale and the sounds playing.</summary>
    static string Show()
    {
        var canvas = GameObject.Find("Canvas").transform;
        // Screens are the direct children of Canvas that are active themselves, listed by name in
        // child order.
        var screens = Enumerable.Range(0, canvas.childCount).Select(canvas.GetChild).Where(t => t.gameObject.activeSelf).Select(t => t.gameObject.name);
        var texts = Object.FindObjectsOfType<Text>().Select(t => t.gameObject.name + "=" + t.text);
        var sounds = Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying).Select(a => a.gameObject.name);
        return "screens: " + string.Join(", ", screens) + "\ntexts: " + string.Join(", ", texts)
            + "\ntime scale: " + Time.timeScale + "\nsounds playing: " + string.Join(", ", sounds);
    }

    /// <summary>
    /// Only active objects are found, so a button on a hidden screen gives an ArgumentException,
    /// which the read loop prints.
    /// </summary>
    static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException("no active object named " + name);

    static void PointerDown(GameObject target)
    {
        foreach (var h in target.GetComponents<IPointerDownHandler>()) h.OnPointerDown(new PointerEventData());
    }

    static void PointerUp(GameObject target)
    {
        foreach (var h in target.GetComponents<IPointerUpHandler>()) h.OnPointerUp(new PointerEventData());
    }
}
