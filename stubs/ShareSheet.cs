// Stand-in for the phone's share sheet (the native share plugin behind CoreServices.Share): records
// and prints what it is handed.
using System;
using System.Collections.Generic;

public class ShareSheet
{
    /// <summary>What was shared, as "text | file".</summary>
    public readonly List<string> shared = new List<string>();

    public void ShareScreenshotWithText(string text, string path) => Record(text, path);

    public void Share(string body, string path, string url, string subject) => Record(subject + " " + body + " " + url, path);

    void Record(string text, string path)
    {
        shared.Add(text.Trim() + " | " + path);
        Console.WriteLine("Share sheet: " + text.Trim() + " | " + path);
    }
}
