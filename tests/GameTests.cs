/*
 * Plays the game end to end through Host and Scenes under xUnit. Each test sends standard output
 * to a StringWriter to catch the stubs' sound, ad and URL lines, and points PlayerPrefs at a fresh
 * temp file. It then builds StartScene from its own word list. From there it drives taps, buttons
 * and frames, and reads the screen back through Host's lookups of Texts, letters and sprites.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The game's jobs, played through the example's scenes and host, frame by frame.
public class GameTests
{
    readonly StringWriter output = new StringWriter();
    /// <summary>
    /// GetTempFileName creates an empty file, so Open finds no keys and no best score exists yet.
    /// </summary>
    readonly string prefs = Path.GetTempFileName();

    void Begin(params string[] words)
    {
        // Output is redirected before Start, so lines printed while the scene starts are caught
        // too.
        Console.SetOut(output);
        PlayerPrefs.Open(prefs);
        Host.Start(new TextAsset(string.Join("\n", words)));
    }

    void Play(params string[] words)
    {
        Begin(words);
        Host.Command("play");
    }

    static string Shown(string name) => Host.Texts(name).FirstOrDefault()?.text;

    static string[] Panels() => Host.Texts("panel").Select(t => t.text).ToArray();

    static string Word() => string.Concat(Host.Letters(false).Select(t => t.text));

    /// <summary>
    /// The gap's index in the shown word picks the letter from the full word, e.g. "C_T" with "CAT"
    /// gives "A".
    /// </summary>
    static string Missing(string word) => word[Word().IndexOf('_')].ToString();

    static SpriteRenderer Sprite(string name) => Object.FindObjectsOfType<SpriteRenderer>().FirstOrDefault(r => r.name == name);

    static Transform Option(string letter) => Host.Letters(true).First(t => t.text == letter).transform.parent;

    // The letter of the option that the hand points at.
    static string Hand() => Host.Letters(true).First(t => Math.Abs(t.transform.parent.position.x - Sprite("hand").transform.position.x) < 0.01).text;

    [Fact]
    public void TheTitleFadesAndPlayLoadsTheGame()
    {
        Begin("CAT");
        // Begin has already run 120 frames. The two ranges only show the title's alpha rising
        // between the reads.
        Assert.InRange(Sprite("title").color.a, 0.05f, 0.5f);
        Engine.Run(2.5f);
        Assert.InRange(Sprite("title").color.a, 0.5f, 1);
        Host.Command("play");
        Assert.Contains("sound: click", output.ToString());
        Assert.Null(Sprite("title"));
        Assert.Equal("LEVEL 1", Shown("level"));
    }

    [Fact]
    public void ALevelShowsTheWordWithOneLetterMissingFiveOptionsAndTheHandOnLevelOne()
    {
        Play("CAT");
        Assert.Equal("LEVEL 1", Shown("level"));
        Assert.Single(Word(), '_');
        Assert.Equal(5, Host.Letters(true).Select(t => t.text).Distinct().Count());
        Assert.Equal(Missing("CAT"), Hand());
        Host.Command("tap " + Missing("CAT"));
        Assert.Equal("LEVEL 2", Shown("level"));
        Assert.Null(Sprite("hand"));
    }

    [Fact]
    public void ARightTapRevealsTheLetterAndGoesUpALevelWithTheClockBackAtTwelve()
    {
        Play("CAT");
        // Five seconds pass on level 1 before the right tap. A "10" two seconds after the tap
        // shows the clock was reset for level 2 rather than carried on from level 1.
        Host.Command("wait 5");
        Host.Press(Missing("CAT"));
        Engine.Run(0.4f);
        Assert.Equal("CAT", Word());
        Engine.Run(1.6f);
        Assert.Equal("LEVEL 2", Shown("level"));
        Assert.Contains("sound: right", output.ToString());
        Assert.Equal("10", Shown("time"));
    }

    [Fact]
    public void AnotherLetterThatMakesAListedWordCountsAsRight()
    {
        string[] letters = Enumerable.Range('A', 26).Select(c => ((char)c).ToString()).ToArray();
        // All 676 words from AAT to ZZT are listed, so whenever the gap is one of the first two
        // letters, any option forms a listed word.
        Play(letters.SelectMany(a => letters.Select(b => a + b + "T")).ToArray());
        Host.Command("tap " + Host.Letters(true).First(t => t.text != Hand()).text);
        Assert.Equal("LEVEL 2", Shown("level"));
    }

    [Fact]
    public void AWrongTapGoesToTheGapAndBackCostsFourSecondsAndGivesTouchBack()
    {
        Play("CAT");
        int before = int.Parse(Shown("time"));
        string wrong = Host.Letters(true).First(t => t.text != Missing("CAT")).text;
        Transform option = Option(wrong);
        Vector3 home = option.position, gap = Host.Letters(false).First(t => t.text == "_").transform.parent.position;
        Host.Press(wrong);
        Engine.Run(0.5f);
        Assert.Equal(gap.x, option.position.x, 0.01);
        Engine.Run(1.5f);
        Assert.Equal(home.x, option.position.x, 0.01);
        // Six seconds are lost: the four-second cost plus the 0.5 + 1.5 seconds of frames run
        // after the tap.
        Assert.Equal((before - 6).ToString(), Shown("time"));
        Assert.Equal("LEVEL 1", Shown("level"));
        Assert.Contains("sound: wrong", output.ToString());
        Host.Command("tap " + Missing("CAT"));
        Assert.Equal("LEVEL 2", Shown("level"));
    }

    [Fact]
    public void TheClockRunningOutShowsTimeOutThenGameOverWithScoreBestTheWordAndAnAd()
    {
        Play("CAT");
        Host.Command("tap " + Missing("CAT"));
        Host.Command("wait 10.5");
        // Panel Texts come back in creation order, and Scenes makes TIME OUT before GAME OVER.
        Assert.Equal(new[] { "TIME OUT" }, Panels());
        Host.Command("wait 1");
        Assert.Equal(new[] { "TIME OUT", "GAME OVER" }, Panels());
        Assert.Equal("2", Shown("score"));
        Assert.Equal("2", Shown("best"));
        Assert.Equal("The missing word: CAT", Shown("missing"));
        Assert.Contains("ad: ", output.ToString());
        // Open clears the in-memory values and rereads the file, so this proves the best score was
        // saved to disk.
        PlayerPrefs.Open(prefs);
        Assert.Equal(2, Common.GetInt(Common.KEY_BEST));
    }

    [Fact]
    public void RestartStartsAFreshGameAndALowerScoreKeepsTheBest()
    {
        Play("CAT");
        Host.Command("tap " + Missing("CAT"));
        Host.Command("wait 14");
        Host.Command("restart");
        Assert.Equal("LEVEL 1", Shown("level"));
        Assert.Empty(Panels());
        Host.Command("wait 14");
        Assert.Equal("1", Shown("score"));
        Assert.Equal("2", Shown("best"));
    }

    [Fact]
    public void RateOpensTheStoreUrl()
    {
        Play("CAT");
        Host.Command("wait 14");
        Host.Command("rate");
        Assert.Contains("open URL: " + Common.androidUrl, output.ToString());
    }

    [Fact]
    public void OnlyWordsOfThreeToElevenLettersPlayAndTheListStartsAgain()
    {
        string abc = "ABCDEFGHIJKL";
        // Range(2, 11) gives prefixes of lengths 2 to 12, "AB" to "ABCDEFGHIJKL". Each is a prefix
        // of abc, so Missing(abc) finds the right letter.
        Play(Enumerable.Range(2, 11).Select(n => abc.Substring(0, n)).ToArray());
        int[] lengths = new int[10];
        for (int level = 0; level < 10; level++)
        {
            Assert.Equal("LEVEL " + (level + 1), Shown("level"));
            lengths[level] = Word().Length;
            Host.Command("tap " + Missing(abc));
        }
        // The first nine levels must use each length from 3 to 11 once, and the tenth a length in
        // that range again.
        Assert.Equal(Enumerable.Range(3, 9), lengths.Take(9).Order());
        Assert.InRange(lengths[9], 3, 11);
    }

    [Fact]
    public void TapsWhileAnAnswerMovesOrAfterTheClockRanOutDoNothing()
    {
        Play("CAT");
        Host.Press(Host.Letters(true).First(t => t.text != Missing("CAT")).text);
        // One frame after a wrong tap the option is still on its way, so the right tap is ignored.
        // Later, "wait 12" outlasts the clock, so that tap is ignored too.
        Engine.Frame();
        Host.Command("tap " + Missing("CAT"));
        Assert.Equal("LEVEL 1", Shown("level"));
        Host.Command("wait 12");
        Host.Command("tap " + Missing("CAT"));
        Assert.Equal("LEVEL 1", Shown("level"));
    }

    [Fact]
    public void CommandsForWhatIsNotOnScreenAreRefused()
    {
        Begin("CAT");
        // The restart Text sits under the inactive game-over panel, so Texts("button") cannot see
        // it.
        Assert.Equal("no restart button on screen", Host.Command("restart"));
        Assert.Equal("unknown command: jump", Host.Command("jump"));
        Host.Command("play");
        // Loading GameScene destroyed the root play Text, so play is refused.
        Assert.Equal("no play button on screen", Host.Command("play"));
    }
}
