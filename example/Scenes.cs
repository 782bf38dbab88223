/*
 * Fills SceneManager.scenes with one builder per scene name, and the engine calls it when that
 * scene loads, after destroying the previous scene's root objects. Each builder makes a camera, a
 * hidden prefabs holder and the scene script. It then hands the script its prefabs and UI Texts.
 * The Texts carry the names that Host and the tests look up (button, level, time, panel, score and
 * so on). Panels start inactive, so their Texts stay hidden from FindObjectsOfType until the game
 * shows them.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

// The game's two scenes, built in code as the Unity editor would hold them. Art is a blank placeholder.
public static class Scenes
{
    /// <summary>
    /// All renderers share this 100 by 100 rect. Physics2D.Raycast reads it as a one-unit square at
    /// scale 1: a point counts when |dx| * 200 &lt;= 100, so 0.5 either side of the centre.
    /// </summary>
    static readonly Sprite blank = new Sprite { rect = new Rect { width = 100, height = 100 } };

    public static void Register(TextAsset words)
    {
        SceneManager.scenes["StartScene"] = () =>
        {
            new GameObject("Main Camera").AddComponent<Camera>();
            // Each scene builds its own holder, because a scene load destroys every root object,
            // this one included.
            GameObject prefabs = Prefabs();
            new GameObject("StartScene").AddComponent<StartScene>().titlePrefab = Sprite("title", prefabs);
            new GameObject("Ads").AddComponent<Ads>();
            AudioPlay audio = new GameObject("AudioPlay").AddComponent<AudioPlay>();
            // AudioPlay's clips are non-public fields named clickClip, rightClip and wrongClip.
            // GetField returns null for a name that does not match, and SetValue then throws.
            foreach (string clip in new[] { "click", "right", "wrong" })
                typeof(AudioPlay).GetField(clip + "Clip", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(audio, new AudioClip { name = clip });
            // The play Text has no parent, so it is a root that the GameScene load destroys. That
            // is how Host finds play gone.
            Text("button", "play", null);
        };
        SceneManager.scenes["GameScene"] = () =>
        {
            new GameObject("Main Camera").AddComponent<Camera>();
            GameObject prefabs = Prefabs();
            GameScene game = new GameObject("GameScene").AddComponent<GameScene>();
            game.texAsset = words;
            game.letterPrefab = Lettered("letter", prefabs);
            game.optPrefab = Lettered("opt", prefabs);
            // Only options get a Collider2D, which is how Raycast and Host.Letters tell options
            // from the word's letters.
            game.optPrefab.AddComponent<Collider2D>();
            game.optBgPrefab = Sprite("optBg", prefabs);
            game.thumbPrefab = Sprite("thumb", prefabs);
            game.handPrefab = Sprite("hand", prefabs);
            game.textLevel = Text("level", "", null);
            game.textTimeCount = Text("time", "12", null);
            game.pTimeOut = Panel("TIME OUT");
            game.pGameOver = Panel("GAME OVER");
            // These Texts are children of the game-over panel, so they count as active only once
            // that panel is.
            game.textResultScore = Text("score", "", game.pGameOver);
            game.textResultBest = Text("best", "", game.pGameOver);
            game.textMissingWord = Text("missing", "", game.pGameOver);
            Text("button", "restart", game.pGameOver);
            Text("button", "rate", game.pGameOver);
        };
    }

    // Prefabs wait under a hidden object, out of play, until the game instantiates them.
    static GameObject Prefabs()
    {
        GameObject prefabs = new GameObject("prefabs");
        // Only the holder is inactive. The prefabs under it stay active themselves, so copies made
        // by Instantiate, which get no parent, show at once.
        prefabs.SetActive(false);
        return prefabs;
    }

    static GameObject Child(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        // A null parent leaves the object a root, which the next scene load destroys.
        if (parent != null)
            go.transform.SetParent(parent.transform);
        return go;
    }

    static GameObject Sprite(string name, GameObject parent)
    {
        GameObject go = Child(name, parent);
        go.AddComponent<SpriteRenderer>().sprite = blank;
        return go;
    }

    static GameObject Lettered(string name, GameObject parent)
    {
        GameObject go = Sprite(name, parent);
        Child("text", go).AddComponent<TextMeshPro>();
        return go;
    }

    static Text Text(string name, string text, GameObject parent)
    {
        Text t = Child(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static GameObject Panel(string title)
    {
        GameObject panel = new GameObject(title);
        panel.SetActive(false);
        Text("panel", title, panel);
        return panel;
    }
}
