// The host: plays Unity's part for the console. It registers the scenes, loads the Menu scene and runs frames of
// 1/60 s, turning each typed command into a tap, a key, the player's thumb on the gas, a wait or a look.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

const float FrameLength = 1f / 60;
FrameLoop.Register(Scenes.buildOrder);
FrameLoop.Load(0);
FrameLoop.Frame(FrameLength);
string line;
while (!FrameLoop.hasQuit && (line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
    {
        continue;
    }
    int frames = 1;
    switch (words[0])
    {
        case "key":
            FrameLoop.keys.Add(Enum.Parse<KeyCode>(words[1]));
            break;
        case "drive":
            GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody>().velocity = new Vector3(0, 0, float.Parse(words[1], CultureInfo.InvariantCulture));
            break;
        case "wait":
            frames = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / FrameLength);
            break;
        case "show":
            Show();
            break;
        default:
            Tap(words);
            break;
    }
    for (int i = 0; i < frames && !FrameLoop.hasQuit; i++)
    {
        FrameLoop.Frame(FrameLength);
    }
}

/// <summary>
/// Calls a public method of the game's scripts in the loaded scene, with an int or bool argument
/// </summary>
static void Tap(string[] words)
{
    foreach (MonoBehaviour behaviour in FrameLoop.objects.SelectMany(o => o.GetComponents<MonoBehaviour>()))
    {
        MethodInfo method = behaviour.GetType().GetMethod(words[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
        if (method != null && behaviour.GetType().Assembly != typeof(MonoBehaviour).Assembly)
        {
            method.Invoke(behaviour, method.GetParameters().Select(p => Convert.ChangeType(words[1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
            return;
        }
    }
    Console.WriteLine("Unknown method: " + words[0]);
}

/// <summary>
/// Prints the scene, time scale and volume, then each object active in the hierarchy with the state of its components
/// </summary>
static void Show()
{
    Console.WriteLine("Scene " + FrameLoop.sceneName + ", time scale " + Time.timeScale + ", volume " + AudioListener.volume);
    foreach (GameObject root in FrameLoop.objects.Where(o => o.transform.parent == null).ToList())
    {
        ShowObject(root.transform, 0);
    }
}

/// <summary>
/// Prints an object active in the hierarchy, indented by its depth, then its children
/// </summary>
static void ShowObject(Transform transform, int depth)
{
    if (transform.gameObject.activeInHierarchy)
    {
        IEnumerable<Component> states = transform.gameObject.GetComponents<Component>().Where(c => c.GetType().GetMethod("ToString", Type.EmptyTypes).DeclaringType != typeof(object));
        Console.WriteLine(new string(' ', 2 * depth) + transform.gameObject.name + string.Concat(states.Select(c => " [" + c + "]")));
        for (int i = 0; i < transform.childCount; i++)
        {
            ShowObject(transform.GetChild(i), depth + 1);
        }
    }
}
