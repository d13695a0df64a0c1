// The host: plays Unity's part for the game's scripts. It starts at the loading scene, then reads
// one command a line: click <Component>.<Method> [args], drag x1 y1 x2 y2, wait <seconds>, look.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// Holds the text last printed for each Text component, so Report prints a label only when its
    /// text differs from what was shown before. Start clears it, so a restart prints every
    /// non-empty label again.
    /// </summary>
    static readonly Dictionary<Text, string> shown = new Dictionary<Text, string>();

    public static void Main(string[] args)
    {
        // The word after --data gives the data folder. Without it, the ARCHERY_DATA variable is
        // used. If both are missing, null reaches Start, which then leaves the data path
        // unchanged.
        int data = Array.IndexOf(args, "--data");
        Start(data >= 0 && data + 1 < args.Length ? args[data + 1] : Environment.GetEnvironmentVariable("ARCHERY_DATA"));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Blank lines and lines starting with # are skipped without an echo. Every other line
            // is echoed with "> " before it runs, so the output shows each command above its
            // effects.
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            Execute(line);
        }
    }

    /// <summary>A fresh start: the loading scene runs until the main menu is open.</summary>
    public static void Start(string dataPath)
    {
        Engine.Reset();
        shown.Clear();
        if (dataPath != null) Engine.DataPath = dataPath;
        Scenes.Register();
        SceneManager.LoadScene("Loading");
        // Runs at most 500 frames and stops once CanvasMenu exists with its Canvas enabled. Each
        // frame prints only the labels that changed. The list of enabled canvases is printed once,
        // after the loop.
        for (int frame = 0; frame < 500 && !Enabled("CanvasMenu"); frame++)
        {
            Engine.Frame();
            Report(false);
        }
        Report(true);
    }

    public static void Execute(string line)
    {
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // Every word after the command is read as an invariant-culture float, and a word that does
        // not parse gives 0. For example, "drag 100 200 300 200" gives n = {100, 200, 300, 200}.
        float[] n = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0).ToArray();
        switch (words[0])
        {
            case "click":
                Click(words[1], words.Skip(2).ToArray());
                // Runs 0.2 seconds of frames after the call, so that work started by the method
                // can advance before the report.
                Engine.Run(0.2f);
                break;
            case "drag":
                Engine.Press(n[0], n[1]);
                Engine.Frame();
                // Press gets a frame of its own, then five moves follow, each followed by a frame.
                // Tracing x from 100 to 300: step 1 gives 140, step 2 gives 180, and step 5 gives
                // exactly 300.
                for (int step = 1; step <= 5; step++)
                {
                    Engine.Move(n[0] + (n[2] - n[0]) * step / 5, n[1] + (n[3] - n[1]) * step / 5);
                    Engine.Frame();
                }
                Engine.Release();
                Engine.Frame();
                break;
            case "wait":
                Engine.Run(n[0]);
                break;
            case "look":
                Look();
                break;
            default:
                Console.WriteLine("commands: click <Component>.<Method> [args], drag x1 y1 x2 y2, wait <seconds>, look");
                // An unknown command returns before Report, so it prints only the help line.
                return;
        }
        Report(true);
    }

    /// <summary>Calls a public method as a UI button does: on the GameController's component of
    /// that type, else on the first such component in the scene; a static one on its type.</summary>
    static void Click(string target, string[] args)
    {
        string[] parts = target.Split('.');
        // The type is looked up in the game's assembly by its full name. The method is matched by
        // name and parameter count only, and the first match wins.
        Type type = typeof(GameControl).Assembly.GetType(parts[0]);
        MethodInfo method = type?.GetMethods().FirstOrDefault(m => m.Name == parts[1] && m.GetParameters().Length == args.Length);
        if (method == null)
        {
            Console.WriteLine("no such method: " + target);
            return;
        }
        object instance = null;
        if (!method.IsStatic)
        {
            GameObject controller = GameObject.Find("GameController");
            // FindObjectsOfType<T> is called through reflection, because T is known only at run
            // time.
            Array found = (Array)typeof(Object).GetMethod("FindObjectsOfType").MakeGenericMethod(type).Invoke(null, null);
            // Prefers a matching component on GameController; IsInstanceOfType lets subclasses
            // match too. Otherwise it falls back to the first such object anywhere in the scene.
            instance = controller?.GetComponents<Component>().FirstOrDefault(c => type.IsInstanceOfType(c)) ?? (found.Length > 0 ? found.GetValue(0) : null);
        }
        // Converts each word to its parameter's type. For example, "3" becomes the int 3 for an
        // int parameter.
        object[] values = method.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        // An exception inside the method is printed from its inner exception, and the command
        // still runs its frames and reports.
        try { method.Invoke(instance, values); }
        catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
    }

    static bool Enabled(string canvas)
    {
        GameObject g = GameObject.Find(canvas);
        // Checks the Canvas component's enabled flag, not whether the GameObject is active.
        return g != null && g.GetComponent<Canvas>().enabled;
    }

    /// <summary>Prints the texts that changed and, with canvases set, the enabled canvases.</summary>
    static void Report(bool canvases)
    {
        foreach (Text text in Object.FindObjectsOfType<Text>())
        {
            bool known = shown.TryGetValue(text, out string old);
            if (known && old == text.text) continue;
            shown[text] = text.text;
            // An empty label seen for the first time is recorded but not printed, while a later
            // change to empty is printed. A label named "Text" is printed under its parent's name,
            // so a skin label shows as "SkinRed: Locked".
            if (known || text.text.Length > 0) Console.WriteLine("  " + (text.name == "Text" ? text.transform.parent.name : text.name) + ": " + text.text);
        }
        if (canvases)
            Console.WriteLine("  canvases: " + string.Join(", ", Object.FindObjectsOfType<Canvas>().Where(c => c.enabled).Select(c => c.name)));
    }

    static void Look()
    {
        GameObject level = GameObject.Find("Level");
        if (level == null)
        {
            Console.WriteLine("  no level");
            return;
        }
        Console.WriteLine("  level " + GameControl.level + ", arrows in flight: " + Arrow.arrows);
        foreach (Transform child in Children(level.transform))
            Describe(child, "  ");
        // Wrecks are searched for across the whole scene, not only under Level.
        foreach (Wreck wreck in Object.FindObjectsOfType<Wreck>())
            Describe(wreck.transform, "  ");
    }

    static IEnumerable<Transform> Children(Transform t)
    {
        for (int i = 0; i < t.childCount; i++) yield return t.GetChild(i);
    }

    static void Describe(Transform t, string indent)
    {
        Vector3 p = t.position, r = t.right;
        string state = string.Join(" ", t.GetComponents<Component>().Select(c =>
            c is Objective o ? (o.trigged ? "Objective(hit)" : "Objective") :
            c is Trigger k ? (k.active ? k.GetType().Name + "(active)" : k.GetType().Name) :
            c is Arrow a ? "Arrow(" + a.type + ")" :
            c is Transform || c is SpriteRenderer || c is BoxCollider2D || c is Animator || c is ParticleSystem ? null : c.GetType().Name).Where(s => s != null));
        // The angle comes from transform.right through Atan2, rounded to whole degrees. For
        // example, right = (0, 1) gives 90 and right = (-1, 0) gives 180.
        Console.WriteLine(indent + t.name + " (" + p.x.ToString("0.00", CultureInfo.InvariantCulture) + ", " + p.y.ToString("0.00", CultureInfo.InvariantCulture) + ") rot " +
            Mathf.RoundToInt(Mathf.Atan2(r.y, r.x) * Mathf.Rad2Deg) + " " + state);
        foreach (Transform child in Children(t))
            if (child.name != "Head" && child.name != "Body") Describe(child, indent + "  ");
    }
}
