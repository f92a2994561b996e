/*
 * Turns one typed line into simulated input, time steps or a report: Run strips a '#' remark,
 * picks the command word, and then either sets Input state, advances Engine frames, edits or
 * clicks a UI component found among Engine.objects, or prints the scene through Debug.output.
 * Start must run once first, since it fills the build list and loads scene 0. Only wait, press and
 * scroll advance time; the other commands change state that the next frame sees.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The typed commands: keyboard, mouse and time for the scripts, and what the screen would show.
public static class Commands
{
    public static void Start()
    {
        Scenes.Register();
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Enum.Parse is case-sensitive, so "space" throws ArgumentException while "Space" works, and
    /// Program reports the line as one it cannot do.
    /// </summary>
    static KeyCode Key(string name) => Enum.Parse<KeyCode>(name);

    static void Frames(float seconds)
    {
        // Seconds become 60-per-second frames, rounded to nearest: 0.5 gives 30 frames, 0.01 gives
        // 1, and zero or a negative value runs none.
        for (int i = (int)Math.Round(seconds * 60); i > 0; i--)
        {
            Engine.Frame();
        }
    }

    public static void Run(string line)
    {
        // Text after '#' is dropped and only the first space splits, so "mouse 100 200 # top"
        // gives the word mouse and the argument "100 200"; a blank line gives the empty word.
        string[] words = line.Split('#')[0].Trim().Split(' ', 2);
        string argument = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "":
                break;
            case "wait":
                Frames(float.Parse(argument));
                break;
            case "press":
                // The key is down for exactly one frame, so GetKeyDown and GetKey see it in that
                // frame, and it is up again before the next one.
                Input.SetKey(Key(argument), true);
                Engine.Frame();
                Input.SetKey(Key(argument), false);
                break;
            case "down":
                Input.SetKey(Key(argument), true);
                break;
            case "up":
                Input.SetKey(Key(argument), false);
                break;
            case "mouse":
                string[] xy = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                Input.mousePosition = new Vector3(float.Parse(xy[0]), float.Parse(xy[1]));
                break;
            case "scroll":
                // A frame follows because each frame's end resets scroll to zero, so the turn
                // counts for that one frame only.
                Input.scroll = float.Parse(argument);
                Engine.Frame();
                break;
            case "type":
                InputField field = Engine.objects.Select(o => o.GetComponent<InputField>()).FirstOrDefault(f => f);
                if (field)
                {
                    field.text = argument;
                }
                else
                {
                    Debug.output("no input field");
                }
                break;
            case "click":
                Click(argument);
                break;
            case "show":
                Show();
                break;
            default:
                Debug.output("unknown command " + words[0]);
                break;
        }
    }

    static void Click(string name)
    {
        Button button = Engine.objects.Where(o => o.name == name).Select(o => o.GetComponent<Button>()).FirstOrDefault(b => b);
        if (!button)
        {
            Debug.output("no button " + name);
        }
        else if (!button.gameObject.activeInHierarchy)
        {
            Debug.output(name + " is not showing");
        }
        else if (!button.interactable)
        {
            Debug.output(name + " is not interactable");
        }
        else
        {
            button.onClick.Invoke();
        }
    }

    static void Show()
    {
        Debug.output($"time {Time.time:0.000} scene {SceneManager.sceneName}");
        foreach (GameObject o in Engine.objects.Where(o => o.activeInHierarchy))
        {
            string line = $"  {o.name} [{o.tag}] {o.transform.position}";
            foreach (Component c in o.GetComponents<Component>())
            {
                line += c switch
                {
                    Text t => $" text \"{t.text}\"",
                    InputField f => $" input \"{f.text}\"",
                    Slider s => $" slider {s.value:0.00}",
                    Button b => " button " + (b.interactable ? "on" : "off") + (b.image && b.image.sprite ? " sprite " + b.image.sprite.name : ""),
                    MeshRenderer m => " material " + (m.material ? m.material.name : "none"),
                    LineRenderer l => " line " + (l.enabled ? "on" : "off"),
                    Camera cam => $" camera size {cam.orthographicSize:0.##}",
                    _ => ""
                };
            }
            Debug.output(line);
        }
    }
}
