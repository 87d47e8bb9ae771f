/*
 * Drives the game from the console: Start registers the scene builders, loads Loading and runs two
 * frames, then Main passes each input line to Command until input ends. Command picks an action by
 * the first word and the word count, acts on active objects found by name, then runs one frame
 * unless the line was blank.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The program's start: runs the game's scenes on the engine stand-in, from "Loading", and hands
// the player's typed commands, one a line, to the scripts.
public static class Program
{
    public static void Main(string[] args)
    {
        // The platform is set before Start, so the first scenes already see it.
        if (args.Length == 2 && args[0] == "--platform") Application.platform = Enum.Parse<RuntimePlatform>(args[1]);
        Start();
        string line;
        while ((line = Console.ReadLine()) != null) Command(line);
    }

    // Loads the first scene and runs frames until the menu has started.
    public static void Start()
    {
        Scenes.Register();
        SceneManager.LoadScene("Loading");
        Engine.Step();
        Engine.Step();
    }

    // Runs one command, then a frame.
    public static void Command(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A blank line returns before the frame step, so it does nothing.
        if (w.Length == 0) return;
        try
        {
            // Cases also check the word count, so a known command with the wrong number of words
            // is reported as unknown.
            switch (w[0])
            {
                case "click" when w.Length == 2:
                    GameObject clicked = Active(w[1]);
                    Button button = clicked?.GetComponent<Button>();
                    Toggle toggle = clicked?.GetComponent<Toggle>();
                    // A Button wins over a Toggle on the same object; flipping isOn fires the
                    // toggle's listeners.
                    if (button != null) button.onClick.Invoke();
                    else if (toggle != null) toggle.isOn = !toggle.isOn;
                    else if (clicked != null) Console.WriteLine(w[1] + " is not a button or toggle");
                    break;
                case "select" when w.Length == 3:
                    Dropdown dropdown = Active(w[1])?.GetComponent<Dropdown>();
                    // The Dropdown setter clamps the index, so "select Camera 9" on three options
                    // picks index 2.
                    if (dropdown != null) dropdown.value = int.Parse(w[2]);
                    break;
                case "wait" when w.Length == 2:
                    Engine.Run(float.Parse(w[1], CultureInfo.InvariantCulture));
                    break;
                case "steer" when w.Length == 2:
                    GameObject player = GameObject.FindGameObjectWithTag("Player");
                    if (player == null) Console.WriteLine("no player car here");
                    else player.GetComponent<RCC_CarControllerV3>().steerInput = float.Parse(w[1], CultureInfo.InvariantCulture);
                    break;
                case "hit" when w.Length == 3:
                    GameObject other = Active(w[2]);
                    // The second name is looked up first; if it is missing, the first is never
                    // searched.
                    if (other != null) Active(w[1])?.SendMessage("OnCollisionEnter", new Collision { gameObject = other });
                    break;
                case "event" when w.Length == 3:
                    Active(w[1])?.SendMessage(w[2]);
                    break;
                case "show" when w.Length == 1:
                    Show();
                    break;
                default:
                    Console.WriteLine("unknown command: " + line);
                    break;
            }
        }
        catch (FormatException)
        {
            // Only parse errors are caught, and the frame below still runs after one.
            Console.WriteLine("not a number: " + line);
        }
        Engine.Step();
    }

    static GameObject Active(string name)
    {
        // GameObject.Find sees active objects only, so children of inactive panels count as
        // missing.
        GameObject found = GameObject.Find(name);
        if (found == null) Console.WriteLine("nothing active named " + name);
        return found;
    }

    // The screen as text: the active panels, texts, sliders, toggles and dropdowns.
    static void Show()
    {
        // One object can print several lines, such as a panel that also holds a Text.
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            GameObject obj = t.gameObject;
            if (obj.name.EndsWith("Panel")) Console.WriteLine("panel " + obj.name);
            if (obj.GetComponent<Text>() != null) Console.WriteLine("text " + obj.name + ": " + obj.GetComponent<Text>().text);
            if (obj.GetComponent<Slider>() != null) Console.WriteLine("slider " + obj.name + ": " + obj.GetComponent<Slider>().value);
            if (obj.GetComponent<Toggle>() != null) Console.WriteLine("toggle " + obj.name + ": " + (obj.GetComponent<Toggle>().isOn ? "on" : "off"));
            Dropdown dropdown = obj.GetComponent<Dropdown>();
            // The count check avoids indexing the empty option list of a dropdown built without
            // options.
            if (dropdown != null) Console.WriteLine("dropdown " + obj.name + ": " + (dropdown.options.Count > 0 ? dropdown.options[dropdown.value].text : ""));
        }
    }
}
