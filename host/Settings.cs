/*
 * Holds key=value settings read by Load. Get looks in an environment variable first, then in the
 * loaded file, then falls back, so a missing file leaves only fallbacks.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>The start program's settings: key=value lines that point it at anything outside.</summary>
public static class Settings
{
    static readonly Dictionary<string, string> values = new Dictionary<string, string>();

    public static void Load(string path)
    {
        if (!File.Exists(path))
            return;
        foreach (string line in File.ReadAllLines(path))
        {
            int eq = line.IndexOf('=');
            // A line needs a non-empty key before '=', lines starting with '#' are skipped, and a
            // repeated key keeps its last value.
            if (eq > 0 && !line.StartsWith("#"))
                values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
        }
    }

    public static string Get(string key, string fallback)
    {
        // The key "relay" is read from GAME_RELAY.
        string env = System.Environment.GetEnvironmentVariable("GAME_" + key.ToUpperInvariant());
        return env ?? (values.TryGetValue(key, out string v) ? v : fallback);
    }
}
