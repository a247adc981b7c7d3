using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

// Plays the example as a person does, typing commands. A step is a command, then optionally " => " and the
// texts its screen shows, joined by " && "; one after "!" it must not show.
static class Player
{
    // A PlayerPrefs file holding these "key value" lines, as an earlier run leaves it.
    public static string Prefs(params string[] lines)
    {
        string file = Path.GetTempFileName();
        File.WriteAllLines(file, lines.Select(l => l.Replace(' ', '\t')));
        return file;
    }

    public static string Check(int seed, string prefs, params string[] steps) => Check(seed, prefs, "C.UTF-8", "", steps);

    public static string Check(int seed, string prefs, string language, string gamesUrl, string[] steps)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Example.dll") + "\"")
        { RedirectStandardInput = true, RedirectStandardOutput = true, StandardOutputEncoding = System.Text.Encoding.UTF8 };
        foreach ((string name, string value) in new[] { ("UNITY_SEED", seed + ""), ("UNITY_PLAYERPREFS", prefs ?? Prefs()), ("LANG", language), ("LC_ALL", ""), ("HEX_GAMES_URL", gamesUrl) })
            start.Environment[name] = value;
        using (Process game = Process.Start(start))
        {
            game.StandardInput.Write(string.Concat(steps.Select(s => s.Split(" => ")[0] + "\n")));
            game.StandardInput.Close();
            string output = game.StandardOutput.ReadToEnd();
            string[] screens = output.Split("\n> ");
            for (int i = 0; i < steps.Length; i++)
                foreach (string text in steps[i].Split(" => ").Skip(1).SelectMany(e => e.Split(" && ")))
                    if (text.StartsWith("!")) Assert.DoesNotContain(text.Substring(1), screens[i + 1]);
                    else Assert.Contains(text, screens[i + 1]);
            return output;
        }
    }
}
