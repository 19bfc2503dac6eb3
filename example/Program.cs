// The host: plays the Unity engine's part. Loads `_PreLoader`, then reads commands, one a line,
// and after each runs one simulated second of frames (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using PlayerIOClient;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    // Starts the game: a fresh engine and server, the scene table, `_PreLoader`.
    public static void Start(string dataPath)
    {
        // The handler is attached before the preloader loads, so that first load can be reported
        // too.
        EngineHost.Reset();
        Server.Reset();
        EngineHost.DataPath = dataPath;
        // CreateDirectory does nothing when the folder already exists, so starting again on the
        // same path does not fail.
        Directory.CreateDirectory(dataPath);
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("scene: " + scene.name);
        EngineHost.LoadScene("_PreLoader");
    }

    public static int Main()
    {
        Start(Path.Combine(Directory.GetCurrentDirectory(), "gamedata"));
        string line;
        // Stops at end of input, where ReadLine gives null, or once the game asks to quit; the
        // quit flag is checked first, so no line is read after a quit.
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Run(line);
        }
        return 0;
    }

    // Does one command, then runs a simulated second.
    public static void Run(string line)
    {
        try
        {
            Do(line.Trim());
        }
        catch (Exception e)
        {
            // Errors are printed, not rethrown, so one bad command does not end the session; for
            // methods called through reflection the inner message is shown, since Invoke wraps the
            // real error in TargetInvocationException.
            Console.WriteLine("host: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException.Message : e.Message));
        }
        // Runs even after a failed, blank or comment line, so every input line advances time by
        // one simulated second.
        EngineHost.RunSeconds(1);
    }

    static void Do(string line)
    {
        if (line.Length == 0 || line.StartsWith("#"))
            return;
        List<string> words = Split(line);
        // The raw text after the first space, quotes kept, e.g. "wait 2.5" gives "2.5".
        string rest = words.Count > 1 ? line.Substring(line.IndexOf(' ') + 1).Trim() : "";
        switch (words[0])
        {
            case ">":
                if (words.Count < 3)
                    throw new Exception("usage: > <RoomType> <Type> [args...]");
                Server.Push(words[1], words[2], words.Skip(3).Cast<object>().ToArray());
                return;
            case "db":
                if (words.Count < 3)
                    throw new Exception("usage: db <Table> <Key> field=value...");
                Server.PutObject(words[1], words[2], Fields(words.Skip(3)).ToDictionary(f => f.Key, f => (object)f.Value));
                return;
            case "room":
                if (words.Count < 3)
                    throw new Exception("usage: room <RoomType> <Id> field=value...");
                Server.OpenRoom(words[1], words[2], Fields(words.Skip(3)).ToDictionary(f => f.Key, f => f.Value));
                return;
            case "key":
                EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
                return;
            case "swipe":
                TouchKit.Swipe(rest == "left" ? TKSwipeDirection.Left : rest == "right" ? TKSwipeDirection.Right : throw new Exception("usage: swipe left|right"));
                return;
            case "wait":
                // These seconds come on top of the one every command gets; the number takes a dot
                // as decimal point in any locale.
                EngineHost.RunSeconds(float.Parse(rest, CultureInfo.InvariantCulture));
                return;
            case "add":
                // A bare "add" throws from words[1] and is printed like any other error.
                Add(words[1], Fields(words.Skip(2)));
                return;
        }
        Click(words);
    }

    // `<object path> [<Method> [arg]]`: the longest leading words that name an object are its path.
    static void Click(List<string> words)
    {
        // Longest prefix first: "Menu Play Button" is looked up whole, then as "Menu Play", then
        // "Menu", so a name with spaces beats a shorter one.
        for (int n = words.Count; n > 0; n--)
        {
            GameObject go = EngineHost.Find(string.Join(" ", words.Take(n)));
            if (go == null)
                continue;
            // The whole line named the object, so its Button is clicked, but only when it is
            // interactable.
            if (n == words.Count)
            {
                Button button = go.GetComponent<Button>();
                if (!button.interactable)
                    throw new Exception(go.name + " is not interactable");
                button.onClick.Invoke();
                return;
            }
            // The next word is the method name; everything after it, joined by spaces, is one
            // argument.
            Call(go, words[n], words.Count > n + 1 ? string.Join(" ", words.Skip(n + 1)) : null);
            return;
        }
        throw new Exception("no object " + words[0]);
    }

    static void Call(GameObject go, string name, string arg)
    {
        foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
        {
            // A method fits when every parameter after the first is optional (the first too when
            // no argument is given) and it has at least one parameter when there is an argument;
            // the first fit, by component order, wins.
            MethodInfo method = script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == name && m.GetParameters().Skip(arg == null ? 0 : 1).All(p => p.IsOptional) && (arg == null || m.GetParameters().Length > 0));
            if (method == null)
                continue;
            ParameterInfo[] parameters = method.GetParameters();
            // The first parameter takes the converted argument, all others their default values.
            object[] args = parameters.Select((p, i) => i == 0 && arg != null ? Convert(arg, p.ParameterType) : p.DefaultValue).ToArray();
            object result = method.Invoke(script, args);
            // Calling an iterator method runs none of its body, so it is started as a coroutine on
            // its own script.
            if (result is System.Collections.IEnumerator routine)
                script.StartCoroutine(routine);
            return;
        }
        throw new Exception(go.name + " has no " + name);
    }

    static object Convert(string arg, Type type)
    {
        // Enums parse by name in any case; other non-component types go through ChangeType, e.g.
        // "3" for an int gives 3.
        if (type == typeof(string))
            return arg;
        if (type.IsEnum)
            return Enum.Parse(type, arg, true);
        if (typeof(Component).IsAssignableFrom(type))
        {
            Component holder = null;
            EngineHost.MakePrefab(arg, go => holder = go.AddComponent(type));
            // Text and InputField show the argument; a Slider gets it as both maximum and value,
            // so "5" gives a full slider at 5.
            if (holder is Text text)
                text.text = arg;
            else if (holder is InputField input)
                input.text = arg;
            else if (holder is Slider slider)
                slider.value = slider.maxValue = float.Parse(arg, CultureInfo.InvariantCulture);
            return holder;
        }
        return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
    }

    // `add <Component> [field=value...]`: the script goes into the current scene as Unity would put it there.
    static void Add(string typeName, IEnumerable<KeyValuePair<string, string>> fields)
    {
        // Only types of the assembly holding Game can be added, looked up by full name.
        Type type = typeof(Game).Assembly.GetType(typeName) ?? throw new Exception("no script " + typeName);
        GameObject prefab = EngineHost.MakePrefab(typeName, go =>
        {
            Component script = go.AddComponent(type);
            foreach (KeyValuePair<string, string> f in fields)
            {
                // An unknown field throws; the value is converted to the field's type.
                FieldInfo field = type.GetField(f.Key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ?? throw new Exception(typeName + " has no " + f.Key);
                field.SetValue(script, Convert(f.Value, field.FieldType));
            }
        });
        UnityEngine.Object.Instantiate(prefab).name = typeName;
    }

    static IEnumerable<KeyValuePair<string, string>> Fields(IEnumerable<string> words)
    {
        foreach (string word in words)
        {
            int eq = word.IndexOf('=');
            // No "=" or an empty name throws; "a=" gives an empty value and "a=b=c" gives field a
            // the value "b=c".
            if (eq <= 0)
                throw new Exception("expected field=value: " + word);
            yield return new KeyValuePair<string, string>(word.Substring(0, eq), word.Substring(eq + 1));
        }
    }

    // Words split on spaces; a quoted word may hold spaces ("" is an empty word).
    static List<string> Split(string line)
    {
        // A quoted run yields its inside without the quotes, otherwise a run of non-spaces: say
        // "hi there" x gives say, hi there, x.
        return Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Cast<Match>()
            .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToList();
    }
}
