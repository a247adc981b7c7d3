using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>Plays the example as a person does: commands typed on its standard input, the screens it prints read back.</summary>
static class Player
{
    /// <summary>A PlayerPrefs file holding these lines, as an earlier run leaves it.</summary>
    public static string Prefs(params string[] lines)
    {
        string file = Path.GetTempFileName();
        File.WriteAllLines(file, lines.Select(l => l.Replace(' ', '\t')));
        return file;
    }

    public static string Play(int seed, string prefs, string[] commands, string language = "C.UTF-8", string gamesUrl = "")
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Example.dll") + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            StandardOutputEncoding = Encoding.UTF8,
        };
        start.Environment["UNITY_SEED"] = seed.ToString();
        start.Environment["UNITY_PLAYERPREFS"] = prefs ?? Prefs();
        start.Environment["LANG"] = language;
        start.Environment["LC_ALL"] = "";
        start.Environment["HEX_GAMES_URL"] = gamesUrl;
        using (Process game = Process.Start(start))
        {
            game.StandardInput.Write(string.Join("\n", commands) + "\n");
            game.StandardInput.Close();
            string output = game.StandardOutput.ReadToEnd();
            game.WaitForExit();
            return output;
        }
    }

    /// <summary>What was printed after the last command of that text, up to the next command.</summary>
    public static string After(string output, string command)
    {
        int start = output.LastIndexOf("> " + command + "\n", StringComparison.Ordinal);
        if (start < 0) throw new ArgumentException("not played: " + command);
        int end = output.IndexOf("\n> ", start + 2, StringComparison.Ordinal);
        return end < 0 ? output.Substring(start) : output.Substring(start, end - start);
    }

    /// <summary>The board's cells as printed, row by row, without the gaps.</summary>
    public static string[] Board(string screen)
    {
        return Regex.Matches(screen, @"^ ?\d  (.*)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value.Replace(" ", "")).ToArray();
    }

    public static int Filled(string screen)
    {
        return Board(screen).Sum(row => row.Count(char.IsLetter));
    }
}
