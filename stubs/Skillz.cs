// Stand-in for the Skillz tournament SDK, written from the game's own calls. A match starts at once
// on launch; its rules and seed come from the environment variables SKILLZ_RULES
// (e.g. "Time=3;ForceAce=true") and SKILLZ_SEED. Matches are never cash matches here.
using System;
using System.Collections;
using UnityEngine;

namespace SkillzSDK
{
    public interface SkillzMatchDelegate
    {
        void OnMatchWillBegin(Match matchInfo);
        void OnSkillzWillExit();
    }

    public class Match
    {
        public bool IsCash { get; set; }

        public override string ToString() { return "Match (cash: " + IsCash + ")"; }
    }
}

public static class SkillzCrossPlatform
{
    static SkillzSDK.SkillzMatchDelegate matchDelegate;
    static bool inProgress;
    static Hashtable rules = new Hashtable();
    static System.Random generator = new System.Random();

    internal static void Reset()
    {
        matchDelegate = null;
        inProgress = false;
        rules = new Hashtable();
    }

    public static void LaunchSkillz(SkillzSDK.SkillzMatchDelegate skillzDelegate)
    {
        matchDelegate = skillzDelegate;
        inProgress = true;
        rules = new Hashtable();
        foreach (string rule in (Environment.GetEnvironmentVariable("SKILLZ_RULES") ?? string.Empty).Split(';', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] pair = rule.Split('=', 2);
            rules[pair[0].Trim()] = pair.Length > 1 ? pair[1].Trim() : string.Empty;
        }
        string seed = Environment.GetEnvironmentVariable("SKILLZ_SEED");
        generator = string.IsNullOrEmpty(seed) ? new System.Random() : new System.Random(int.Parse(seed));
        Debug.Log("Skillz: match begins");
        skillzDelegate.OnMatchWillBegin(new SkillzSDK.Match());
    }

    public static Hashtable GetMatchRules() { return rules; }

    public static bool IsMatchInProgress() { return inProgress; }

    public static void ReportFinalScore(int score)
    {
        Debug.Log("Skillz: final score " + score);
        inProgress = false;
        matchDelegate.OnSkillzWillExit();
    }

    // Draws from the match's generator, so the same seed gives the same numbers.
    public static class Random
    {
        public static int Range(int min, int max) { return generator.Next(min, max); }
    }
}
