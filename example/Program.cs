// The program's start: a console host that plays Unity's part. It loads FirstScene, then reads
// one command a line: show, call, toggle, wait, load, quit.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] _Args)
    {
        // Registers every scene builder by name before the first LoadScene below asks for one.
        Scenes.Register();
        // PREFS_DIR, when set, chooses the preferences folder; otherwise it is a SlotLobby folder
        // under the user's local application data.
        Application.persistentDataPath = Environment.GetEnvironmentVariable("PREFS_DIR")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SlotLobby");
        // The --online flag may sit anywhere among the arguments; any run without it goes offline.
        if (_Args.Contains("--online"))
            Internet.Start();
        else
            Internet.Offline();

        SceneManager.LoadScene("FirstScene");
        Settle();
        string Line;
        // Engine.QuitRequested is checked before each read, and the loop also ends when input runs
        // out and ReadLine gives null.
        while (!Engine.QuitRequested && (Line = Console.ReadLine()) != null)
        {
            // Runs of spaces count as one separator, so "call  7  Open" gives three words, and a
            // blank line is skipped.
            string[] Words = Line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (Words.Length == 0)
                continue;
            // Cases that end in break are followed by Settle; show, wait and the usage text
            // continue without it. A case whose guard fails falls to default, so "call X" with no
            // method or "wait abc" prints the usage line. For toggle, Find runs inside the guard,
            // so a missing object prints both "no object" and the usage line.
            switch (Words[0])
            {
                case "show": Show(); continue;
                case "call" when Words.Length >= 3: Call(Find(Words[1]), Words[2], Words.Skip(3).ToArray()); break;
                // Only the exact word "on" switches it on; "toggle 12 yes" turns it off.
                case "toggle" when Words.Length == 3 && Find(Words[1])?.GetComponent<Toggle>() is Toggle Switch: Switch.isOn = Words[2] == "on"; break;
                // Parsed with the invariant culture, so "0.5" reads the same under any locale;
                // wait skips Settle because it already advanced time.
                case "wait" when Words.Length == 2 && float.TryParse(Words[1], CultureInfo.InvariantCulture, out float Seconds): Engine.Wait(Seconds); continue;
                case "load" when Words.Length == 2: SceneManager.LoadScene(Words[1]); break;
                case "quit": return;
                default: Console.WriteLine("commands: show | call <id|ComponentType> <Method> [args] | toggle <id> on|off | wait <seconds> | load <scene> | quit"); continue;
            }
            Settle();
        }
    }

    // Frames until nothing but timers is pending, with time for the credit counter to count.
    static void Settle() => Engine.Wait(0.5f);

    static void Show()
    {
        Console.WriteLine("scenes: " + string.Join(", ", Engine.LoadedScenes));
        foreach (GameObject Each in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            // An image shows "none" with no sprite and "(picture)" for a sprite with an empty
            // name.
            string Shown = string.Concat(
                Each.GetComponent<Text>() is Text Label ? " text \"" + Label.text + "\"" : "",
                Each.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI Pro ? " text \"" + Pro.text + "\"" : "",
                Each.GetComponent<Image>() is Image Picture ? " image " + (!Picture.sprite ? "none" : Picture.sprite.name == "" ? "(picture)" : Picture.sprite.name) : "",
                Each.GetComponent<Toggle>() is Toggle Switch ? " toggle " + (Switch.isOn ? "on" : "off") + (Switch.interactable ? "" : " (not interactable)") : "",
                Each.GetComponent<Button>() is Button Press ? " button" + (Press.interactable ? "" : " (not interactable)") : "");
            // Objects with none of the five listed components print nothing; others print as "#5
            // SlotsRootObject/PlayButton: image PlayButton button".
            if (Shown != "")
                Console.WriteLine("#" + Each.Id + " " + (Each.transform.parent ? Each.transform.parent.name + "/" : "") + Each.name + ":" + Shown);
        }
    }

    static GameObject Find(string _Target)
    {
        // A number is taken as an object Id and may match an inactive object; any other word names
        // a component type. Active objects are preferred, because false sorts before true and
        // OrderBy is stable.
        GameObject Found = int.TryParse(_Target, out int Id)
            ? Engine.Objects.FirstOrDefault(o => o.Id == Id)
            : Engine.Objects.OrderBy(o => !o.activeInHierarchy).FirstOrDefault(o => o.GetComponents<Component>().Any(c => c.GetType().Name == _Target));
        if (Found == null)
            Console.WriteLine("no object " + _Target);
        return Found;
    }

    // Delivers a UI event: the first component on the object, or on its parents, with that method.
    static void Call(GameObject _Object, string _Method, string[] _Args)
    {
        // Walks from the object up through its parents; a null object skips the loop entirely.
        for (Transform Each = _Object?.transform; Each != null; Each = Each.parent)
            foreach (Component Script in Each.gameObject.GetComponents<Component>())
            {
                // Matches only by name and parameter count, so among overloads with the same
                // count, whichever GetMethods lists first is used.
                MethodInfo Method = Script.GetType().GetMethods().FirstOrDefault(m => m.Name == _Method && m.GetParameters().Length == _Args.Length);
                if (Method == null)
                    continue;
                // Each word is converted to its parameter type, for example "3" to int. A failed
                // conversion is caught below like an error thrown by the method, and the method's
                // own error is unwrapped from TargetInvocationException.
                try { Method.Invoke(Script, Method.GetParameters().Select((p, i) => Convert.ChangeType(_Args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray()); }
                catch (Exception Error) { Console.Error.WriteLine((Error as TargetInvocationException)?.InnerException ?? Error); }
                // Stops after the first matching method, even when the call failed.
                return;
            }
        // Only reports a missing method when the object exists, since Find already reported a
        // missing object.
        if (_Object != null)
            Console.WriteLine("no method " + _Method);
    }
}
