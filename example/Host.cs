/*
 * Runs the game from text lines. Main loads the saved prefs and words.txt, starts StartScene and
 * reads standard input until input ends or a line is "quit". Command turns "wait" into frames,
 * "tap" into a one-frame touch on an option, and "play", "restart" and "rate" into direct calls on
 * the scene scripts. After anything but "wait" it runs two more seconds of frames. It then answers
 * with View: every active Text, the word's letters, the options and the sprites that carry no
 * lettering.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Object = UnityEngine.Object;

// What the Unity player does for this game: starts StartScene, runs the frames, delivers taps and
// the game-over panel's buttons, and prints what the screen shows.
public static class Host
{
    public static void Main()
    {
        string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WordGame");
        Directory.CreateDirectory(folder);
        PlayerPrefs.Open(Path.Combine(folder, "prefs.txt"));
        // words.txt is read from the program's own folder, and File.ReadAllText throws if it is
        // not there.
        Start(new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "words.txt"))));
        Console.WriteLine(View());
        for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
            Console.WriteLine(Command(line));
    }

    public static void Start(TextAsset words)
    {
        Screen.width = 750;
        Screen.height = 1334;
        Scenes.Register(words);
        UnityEngine.SceneManagement.SceneManager.LoadScene("StartScene");
        // 120 frames let the loaded scene wake and start before the first View.
        Engine.Run(2);
    }

    public static string Command(string line)
    {
        // Blank entries are dropped, so "  tap  a " still parses, and an empty line gives command
        // "", which is reported as unknown.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = words.FirstOrDefault() ?? "";
        if (command == "wait" && words.Length == 2 && float.TryParse(words[1], out float seconds))
            Engine.Run(seconds);
        else if (command == "tap" && words.Length == 2)
        {
            if (!Press(words[1]))
                return "no option " + words[1] + " on screen";
        }
        else if (new[] { "play", "restart", "rate" }.Contains(command) && words.Length == 1)
        {
            // A button works only while a Text named "button" with that label is active. So "play"
            // is refused once GameScene has replaced StartScene, and "restart" and "rate" are
            // refused until the game-over panel shows.
            if (!Texts("button").Any(t => t.text == command))
                return "no " + command + " button on screen";
            Button(command);
        }
        else
            return "unknown command: " + line;
        // "wait" has already run its own frames, while taps and buttons get two seconds for their
        // tweens and any scene load.
        if (command != "wait")
            Engine.Run(2);
        return View();
    }

    static void Button(string name)
    {
        if (name == "play")
            Object.FindObjectsOfType<StartScene>()[0].BtnPlay();
        else if (name == "restart")
            GameScene.Inst.BtnRestart();
        else
            GameScene.Inst.BtnRate();
    }

    // A touch for one frame at the screen point of the option that shows the letter.
    public static bool Press(string letter)
    {
        // The letter is upper-cased, and the first option showing it is used.
        TextMeshPro option = Letters(true).FirstOrDefault(t => t.text == letter.ToUpper());
        if (option != null)
            Input.Tap(Camera.main.WorldToScreenPoint(option.transform.parent.position));
        return option != null;
    }

    // The word's letters (or the options) that show, left to right.
    public static TextMeshPro[] Letters(bool options) =>
        Object.FindObjectsOfType<TextMeshPro>().Where(t => t.transform.parent.gameObject.GetComponent<Collider2D>() != null == options)
            .OrderBy(t => t.transform.parent.position.x).ToArray();

    public static Text[] Texts(string name) => Object.FindObjectsOfType<Text>().Where(t => t.name == name).ToArray();

    public static string View()
    {
        var lines = Object.FindObjectsOfType<Text>().Select(t => t.name + ": " + t.text).ToList();
        lines.Add("word: " + string.Join(" ", Letters(false).Select(t => t.text)));
        lines.Add("options: " + string.Join(" ", Letters(true).Select(t => t.text)));
        // Sprites with lettered children are left out because the word and options lines already
        // show them. A translucent sprite shows its alpha, e.g. "title(alpha 0.40)", and Distinct
        // folds repeats.
        var sprites = Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.gameObject.GetComponentInChildren<TextMeshPro>() == null);
        lines.Add("sprites: " + string.Join(" ", sprites.Select(r => r.color.a < 1 ? r.name + "(alpha " + r.color.a.ToString("0.00") + ")" : r.name).Distinct()));
        return string.Join("\n", lines) + "\n";
    }
}
