// The start: does the engine's part and no more. It registers the scenes' builders, loads MainScene
// and reads typed commands, one a line, running one frame after each.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        // Defaults give a 1080 by 1920 screen; "--screen 720x1280" sets width 720 and height 1280.
        // The loop stops one word early so args[i + 1] exists, and a later --screen overrides an
        // earlier one.
        int width = 1080, height = 1920;
        for (int i = 0; i + 1 < args.Length; i++)
            if (args[i] == "--screen")
            {
                string[] size = args[i + 1].Split('x');
                width = int.Parse(size[0]);
                height = int.Parse(size[1]);
            }
        // PLAYERPREFS names the saved-data file; without it, PlayerPrefs.txt relative to the
        // working directory is used.
        Start(width, height, Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.txt");
        string line;
        // Stops at end of input, on a "quit" line, or once Application.Quit has set Engine.quit
        // during a command.
        while (!Engine.quit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            // Missing words (words[1] past the end), bad numbers and unknown key or true/false
            // words throw these types and only print a notice; any other exception ends the
            // program.
            try
            {
                Execute(line);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine("Not understood: " + line);
            }
        }
        // A typed quit or the end of input still goes through Application.Quit, which saves
        // PlayerPrefs; when the game quit itself, it has saved already.
        if (!Engine.quit)
            Application.Quit();
        return 0;
    }

    public static void Start(int width, int height, string prefsFile)
    {
        Engine.Reset(prefsFile);
        Screen.width = width;
        Screen.height = height;
        Scenes.Register();
        // LoadScene only marks the scene pending; this Frame builds it at its end and wakes it, so
        // Start and Update first run on the next frame.
        SceneManager.LoadScene("MainScene");
        Engine.Frame();
    }

    public static void Execute(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        switch (words[0])
        {
            case "click":
                if (words.Length < 2 || !Engine.Click(words[1]))
                    Console.WriteLine("No active button named " + (words.Length < 2 ? string.Empty : words[1]));
                break;
            case "down":
                Engine.PointerDown(Number(words[1]), Number(words[2]));
                break;
            case "move":
                Engine.PointerMove(Number(words[1]), Number(words[2]));
                break;
            case "up":
                Engine.PointerUp();
                break;
            case "wait":
                Engine.Wait(Number(words[1]));
                break;
            case "key":
                Engine.KeyUp((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                break;
            case "pause":
                Engine.SendToAll("OnApplicationPause", bool.Parse(words[1]));
                break;
            case "focus":
                Engine.SendToAll("OnApplicationFocus", bool.Parse(words[1]));
                break;
            case "look":
                Console.WriteLine("-- " + SceneManager.GetActiveScene().name);
                foreach (string shown in Engine.Look())
                    Console.WriteLine(shown);
                break;
            default:
                Console.WriteLine("Commands: click NAME, down X Y, move X Y, up, wait SECONDS, key Escape, pause true|false, focus true|false, look, quit");
                break;
        }
    }

    static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }
}
