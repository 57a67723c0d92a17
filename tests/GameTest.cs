using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the start does, each test from a clean engine and its own saved-data file,
// and drives it with the start's typed commands.
public abstract class GameTest : IDisposable
{
    readonly string prefs = Path.Combine(Path.GetTempPath(), "solitaire-" + Guid.NewGuid() + ".txt");

    // Saved data as "key=value;..."; null keeps the file of an earlier start.
    protected void Start(string savedData = null, string rules = "", string seed = "3", int width = 1080, int height = 1920)
    {
        if (savedData != null)
            File.WriteAllText(prefs, savedData.Replace(';', '\n'));
        Environment.SetEnvironmentVariable("SKILLZ_RULES", rules);
        Environment.SetEnvironmentVariable("SKILLZ_SEED", seed);
        typeof(CustomPopUpsManager).GetField("loaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        GameBoard.isTesting = false;
        Program.Start(width, height, prefs);
    }

    // A match past the tutorial, dealt and counting down.
    protected GameManager Match(string rules = "", bool testDeal = false, string seed = "3")
    {
        Start("FirstPlaying=0", rules, seed);
        GameBoard.isTesting = testDeal;
        Run("click btnPlay", "wait 8");
        return GameManager.GetInstance;
    }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands)
            Program.Execute(command);
    }

    protected static GameBoard Board { get { return GameBoard.GetInstance; } }

    protected static List<Card> Cards
    {
        get { return Engine.SceneObjects().Select(go => go.GetComponent<Card>()).Where(c => (object)c != null).ToList(); }
    }

    protected static Card Find(Suit suit, Value value)
    {
        return Cards.Single(c => c.eSuit == suit && c.eValue == value);
    }

    protected static GameObject Named(string name)
    {
        return Engine.SceneObjects().FirstOrDefault(go => go.name == name);
    }

    protected static bool Logged(string text)
    {
        return Engine.log.Any(line => line.Contains(text));
    }

    // Presses a card on its top strip, which no later card of a column covers.
    protected static void Tap(Card card)
    {
        Down(card);
        Run("up", "wait 2");
    }

    // Drags a card so that it is let go with its centre at (x, y).
    protected static void Drag(Card card, float x, float y)
    {
        Down(card);
        Run(FormattableString.Invariant($"move {x} {y + 80}"), "up", "wait 2");
    }

    protected static void Down(Card card)
    {
        Vector3 p = card.transform.position;
        Run(FormattableString.Invariant($"down {p.x} {p.y + 80}"));
    }

    public void Dispose()
    {
        File.Delete(prefs);
    }
}
