/*
 * Reads, writes and deletes a single JSON save file in Application.persistentDataPath.
 */
using System.IO;
using UnityEngine;

namespace Traces.SaveSystem
{
  public static class SaveSystemUtilities
  {
    private static string saveFilePath => $"{Application.persistentDataPath}/{SAVE_FILE_NAME}";
    private const string SAVE_FILE_NAME = "save.json";
    public static void Save(SaveData data)
    {
      // FileMode.Create replaces any existing file, so each save discards the previous one
      // entirely.
      var fileStream = new FileStream(saveFilePath, FileMode.Create, FileAccess.Write);
      using (var writer = new StreamWriter(fileStream))
      {
        // Disposing the writer also closes fileStream, and prettyPrint makes the file indented.
        writer.Write(JsonUtility.ToJson(data, true));
      }

    }
    public static SaveData Load()
    {
      // FileMode.Open throws when no save file exists; HasSaveFile lets callers check first.
      var fileStream = new FileStream(saveFilePath, FileMode.Open, FileAccess.Read);
      using (var reader = new StreamReader(fileStream))
      {
        return JsonUtility.FromJson<SaveData>(reader.ReadToEnd());
      }
    }
    public static void Delete()
    {
      try
      {
        File.Delete(saveFilePath);
      }
      catch { }
    }
    public static bool HasSaveFile()
    {
      return File.Exists(saveFilePath);
    }
  }
}
