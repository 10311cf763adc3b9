using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Texts of the game by key, read from the key=value table shipped beside the game.
/// </summary>
public class MyboxLocaleController : MonoBehaviour
{
    public static MyboxLocaleController Instance;

    Dictionary<string, string> table = new Dictionary<string, string>();

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "locale_en.txt")))
        {
            int split = line.IndexOf('=');
            if (split > 0)
            {
                table[line.Substring(0, split)] = line.Substring(split + 1);
            }
        }
    }

    /// <summary>
    /// The text for the key; the key itself where the table lacks it.
    /// </summary>
    public string Translate(string key)
    {
        string text;
        return table.TryGetValue(key, out text) ? text : key;
    }
}
