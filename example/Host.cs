// The host: plays the Unity player's part in a terminal. It registers the build list, loads scene 0,
// plays frames of 1/60 s, turns typed commands into input and pointer events, and prints the screen.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Host
{
    public const float FrameTime = 1 / 60f;

    private readonly Scenes m_Scenes;

    private GameObject m_Hovered;

    /// <summary>
    /// Starts the game afresh; a null data folder leaves persistentDataPath at its default.
    /// </summary>
    public Host(string dataFolder)
    {
        Engine.Reset();
        if (dataFolder != null)
        {
            Application.persistentDataPath = dataFolder;
        }
        m_Scenes = new Scenes();
        Engine.Start();
        Wait(2 * FrameTime);
    }

    public bool HasQuit => Engine.QuitRequested;

    public void Wait(float seconds)
    {
        for (int frame = 0; frame < Math.Max(1, (int)Math.Round(seconds / FrameTime)); frame++)
        {
            Engine.Frame(FrameTime);
        }
    }

    /// <summary>
    /// Runs one command and returns what it shows: the screen, or the object asked for.
    /// </summary>
    public string Run(string line)
    {
        try
        {
            return Execute(line);
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
        {
            return $"cannot read: {line}\n";
        }
    }

    private string Execute(string line)
    {
        string[] words = line.Trim().Split(' ', 2);
        string argument = words.Length > 1 ? words[1] : "";
        string[] parts = argument.Split(' ');
        switch (words[0])
        {
            case "wait":
                Wait(Number(parts[0]));
                break;
            case "hold":
            case "press":
                KeyCode key = Enum.Parse<KeyCode>(parts[0]);
                Input.SetKey(key, true);
                Wait(words[0] == "hold" ? Number(parts[1]) : FrameTime);
                Input.SetKey(key, false);
                break;
            case "mouse":
                Input.SetAxis("Mouse X", Number(parts[0]));
                Input.SetAxis("Mouse Y", Number(parts[1]));
                Wait(FrameTime);
                break;
            case "click":
            case "hover":
            case "slide":
                return Point(words[0], argument);
            case "show":
                return Show(argument);
            case "quit":
                Application.Quit();
                break;
            case "":
                break;
            default:
                return $"unknown command: {line}\n";
        }
        return Screen();
    }

    private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    private string Point(string command, string argument)
    {
        if (command == "hover" && m_Hovered != null)
        {
            Send<IPointerExitHandler>(m_Hovered, h => h.OnPointerExit(new PointerEventData()));
            m_Hovered = null;
        }
        string name = command == "slide" ? argument.Substring(0, argument.LastIndexOf(' ')) : argument;
        GameObject target = name == "" ? null : Engine.Find(name, false);
        if (name != "" && target == null)
        {
            return $"no active object named {name}\n";
        }
        if (command == "slide")
        {
            target.GetComponent<Slider>().value = Number(argument.Substring(name.Length + 1));
        }
        else if (command == "hover")
        {
            m_Hovered = target;
            Send<IPointerEnterHandler>(target, h => h.OnPointerEnter(new PointerEventData()));
        }
        else
        {
            PointerEventData data = new PointerEventData();
            Send<IPointerEnterHandler>(target, h => h.OnPointerEnter(data));
            Send<IPointerUpHandler>(target, h => h.OnPointerUp(data));
            Button button = target.GetComponent<Button>();
            if (button != null && button.interactable)
            {
                Guard(button.onClick.Invoke);
            }
            Send<IPointerExitHandler>(target, h => h.OnPointerExit(data));
        }
        Wait(FrameTime);
        return Screen();
    }

    private static void Send<T>(GameObject target, Action<T> handle)
    {
        if (target != null)
        {
            foreach (T handler in target.GetComponents<T>())
            {
                Guard(() => handle(handler));
            }
        }
    }

    private static void Guard(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    private static string Show(string name)
    {
        GameObject target = Engine.Find(name, true);
        if (target == null)
        {
            return $"no object named {name}\n";
        }
        Transform t = target.transform;
        StringBuilder text = new StringBuilder($"{target.name}: position {t.position} rotation {t.eulerAngles} scale {t.localScale} active {target.activeInHierarchy}");
        Dice die = target.GetComponent<Dice>();
        if (die != null)
        {
            text.Append($" face {die.SideFacingUp}{(die.IsInTargetArea ? " in target area" : "")}");
        }
        Image image = target.GetComponent<Image>();
        if (image != null)
        {
            text.Append($" colour {image.color}");
        }
        CanvasGroup group = target.GetComponent<CanvasGroup>();
        if (group != null)
        {
            text.Append(FormattableString.Invariant($" alpha {group.alpha:0.00}"));
        }
        MeshRenderer renderer = target.GetComponentInChildren<MeshRenderer>();
        if (renderer != null)
        {
            text.Append($" materials {string.Join(", ", renderer.materials.Select(m => m.name))}");
        }
        return text.Append('\n').ToString();
    }

    /// <summary>
    /// The components on active objects, scene by scene in the order they were loaded.
    /// </summary>
    private static T[] All<T>()
    {
        return Enumerable.Range(0, SceneManager.sceneCount).SelectMany(i => SceneManager.GetSceneAt(i).GetRootGameObjects())
            .SelectMany(root => root.GetComponentsInChildren<T>()).ToArray();
    }

    /// <summary>
    /// The loaded scenes, the cursor, every active text, button and slider, what is playing and the
    /// mixer's parameters.
    /// </summary>
    public string Screen()
    {
        StringBuilder screen = new StringBuilder("scenes:");
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            Scene scene = SceneManager.GetSceneAt(i);
            screen.Append($" {scene.name}{(scene.name == SceneManager.GetActiveScene().name ? " (active)" : "")}");
        }
        screen.Append($"\ncursor: {Cursor.lockState}{(Cursor.visible ? ", visible" : "")}\n");
        foreach (TextMeshProUGUI text in All<TextMeshProUGUI>())
        {
            if (text.transform.parent == null || text.transform.parent.GetComponent<Button>() == null)
            {
                screen.Append($"text {text.name}: {text.text}\n");
            }
        }
        foreach (Button button in All<Button>())
        {
            TextMeshProUGUI label = button.GetComponentInChildren<TextMeshProUGUI>();
            screen.Append($"button {button.name}: \"{label?.text ?? button.name}\"{(button.interactable ? "" : " (not clickable)")}\n");
        }
        foreach (Slider slider in All<Slider>())
        {
            screen.Append(FormattableString.Invariant($"slider {slider.name}: {slider.value:0.###}\n"));
        }
        screen.Append("playing:");
        foreach (AudioSource source in All<AudioSource>().Where(s => s.isPlaying))
        {
            screen.Append(FormattableString.Invariant($" {source.clip.name} ({source.volume:0.##})"));
        }
        screen.Append("\nmixer:");
        foreach (string parameter in Scenes.MixerParameters)
        {
            if (m_Scenes.Mixer.GetFloat(parameter, out float value))
            {
                screen.Append(FormattableString.Invariant($" {parameter} {value:0.##} dB;"));
            }
        }
        return screen.Append('\n').ToString();
    }
}
