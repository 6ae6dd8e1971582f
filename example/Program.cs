using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: registers the scenes, loads one and plays it from commands on standard input.
/// Usage: dotnet run --project example -- [scene] [seed]
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Engine.Reset();
        if (args.Length > 1) UnityEngine.Random.InitState(int.Parse(args[1]));
        Load(args.Length > 0 ? int.Parse(args[0]) : 0);
        for (string line; !Engine.QuitRequested && (line = Console.ReadLine()) != null;) Command(line);
    }

    /// <summary>
    /// Registers the scene builders and loads the scene, as the player starts. The game is reached
    /// through the menu's start button, which only a bought drone unlocks, so a start at the game
    /// with a saved drone that is not bought opens the menu instead.
    /// </summary>
    public static void Load(int scene)
    {
        Scenes.Register();
        int drone = PlayerPrefs.GetInt("CDrone");
        if (scene == 1 && drone != 0 && PlayerPrefs.GetInt("DroneBuyData" + drone) != 1)
        {
            Console.WriteLine("Drone " + drone + " is not bought: the menu opens instead");
            scene = 0;
        }
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    /// <summary>
    /// "Axis value" holds an input axis, "Button" presses it for the next frame, "wait seconds" runs
    /// frames, "click object method [argument]" is a UI button's On Click, "show" prints the screen.
    /// </summary>
    public static void Command(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        if (w[0] == "wait") Engine.Run(float.Parse(w[1], CultureInfo.InvariantCulture));
        else if (w[0] == "show") Show();
        else if (w[0] == "click") Click(w);
        else if (w.Length == 1) Engine.Press(w[0]);
        else Engine.Axis(w[0], float.Parse(w[1], CultureInfo.InvariantCulture));
    }

    static void Click(string[] w)
    {
        GameObject target = GameObject.Find(w[1]);
        if (target == null)
        {
            Console.Error.WriteLine("No active object " + w[1]);
            return;
        }
        Button button = target.GetComponent<Button>();
        if (button != null && !button.interactable)
        {
            Console.WriteLine(w[1] + " is not interactable");
            return;
        }
        object argument = null;
        if (w.Length > 3)
        {
            Type type = target.GetComponents<MonoBehaviour>().Select(s => s.GetType().GetMethod(w[2]))
                .First(m => m != null).GetParameters()[0].ParameterType;
            argument = type == typeof(Scene) ? SceneManager.GetSceneByBuildIndex(int.Parse(w[3]))
                : typeof(Component).IsAssignableFrom(type) ? Engine.Objects.First(g => g.name == w[3]).GetComponent(type)
                : Convert.ChangeType(w[3], type, CultureInfo.InvariantCulture);
        }
        target.SendMessage(w[2], argument);
    }

    static void Show()
    {
        foreach (GameObject g in Engine.Objects.Where(g => g.activeInHierarchy).ToArray())
        {
            Text text = g.GetComponent<Text>();
            TextMesh mesh = g.GetComponent<TextMesh>();
            Image image = g.GetComponent<Image>();
            SpriteRenderer sprite = g.GetComponent<SpriteRenderer>();
            if (text == null && mesh == null && image == null && sprite == null && g.GetComponent<Rigidbody2D>() == null) continue;
            GlitchEffect glitch = g.GetComponent<GlitchEffect>();
            string what = text != null ? text.text : mesh != null ? mesh.text : image != null ? image.sprite?.name
                : glitch != null ? $"{g.GetComponent<PostProcessVolume>()?.profile?.name} glitch {glitch.intensity:0.00}".TrimStart() : sprite?.sprite?.name;
            Vector3 p = g.transform.position;
            Console.WriteLine($"{g.name} ({p.x:0.00}, {p.y:0.00}) {what?.Replace("\n", "\\n")}");
        }
    }
}
