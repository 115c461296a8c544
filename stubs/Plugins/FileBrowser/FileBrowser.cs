// Stand-in for the native file-dialog plugin's FileBrowser: no window; it answers at once with the path the host typed for its title.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class FileBrowser
{
    public static void OpenFilePanel(string title, string startDir, string[] extensions, string buttonText, Action<bool, string> callback)
    {
        string path;
        bool chosen = Take(title, out path);
        callback(!chosen, chosen ? Resolve(startDir, path) : null);
    }

    // Several paths are typed separated by ';'.
    public static void OpenMultipleFilesPanel(string title, string startDir, string[] extensions, string buttonText, Action<bool, string[]> callback)
    {
        string paths;
        bool chosen = Take(title, out paths);
        callback(!chosen, chosen
            ? paths.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(p => Resolve(startDir, p.Trim())).ToArray()
            : new string[0]);
    }

    // A typed name without an extension gets the first one offered, as a save dialog adds it.
    public static void SaveFilePanel(string title, string message, string startDir, string defaultName, string[] extensions, string buttonText, Action<bool, string> callback)
    {
        string path;
        bool chosen = Take(title, out path);
        if (chosen && Path.GetExtension(path) == "" && extensions != null && extensions.Length > 0) path += "." + extensions[0];
        callback(!chosen, chosen ? Resolve(startDir, path) : null);
    }

    static bool Take(string title, out string value)
    {
        return GUI.TakeEntry(title, out value) && !string.IsNullOrEmpty(value);
    }

    static string Resolve(string startDir, string path)
    {
        return Path.IsPathRooted(path) || string.IsNullOrEmpty(startDir) ? path : Path.Combine(startDir, path);
    }
}
