using System.IO;
using UnityEngine;

/// <summary>
/// Small text files under Application.persistentDataPath.
/// </summary>
public class FileUtils
{
    private static FileUtils instance;

    public static FileUtils getInstance()
    {
        if (instance == null)
        {
            instance = new FileUtils();
        }
        return instance;
    }

    /// <summary>
    /// The text of the file, or null when there is none.
    /// </summary>
    public string ReadFile(string name)
    {
        string path = Path.Combine(Application.persistentDataPath, name);
        return File.Exists(path) ? File.ReadAllText(path) : null;
    }

    public void WriteFile(string name, string text)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(Path.Combine(Application.persistentDataPath, name), text);
    }
}
