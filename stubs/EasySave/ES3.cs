// Stand-in for Easy Save 3 (ES3): keys and values kept as JSON in one file under Application.persistentDataPath.
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

public static class ES3
{
    private static string loadedPath;
    private static JsonObject data;

    // The saved values; read again from the file when persistentDataPath changes.
    private static JsonObject Data
    {
        get
        {
            string path = Path.Combine(Application.persistentDataPath ?? "", "SaveFile.es3");
            if (path != loadedPath)
            {
                loadedPath = path;
                data = File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)).AsObject() : new JsonObject();
            }
            return data;
        }
    }

    public static bool KeyExists(string key)
    {
        return Data.ContainsKey(key);
    }

    public static void Save<T>(string key, T value)
    {
        Data[key] = JsonSerializer.SerializeToNode(value);
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(loadedPath)));
        File.WriteAllText(loadedPath, data.ToJsonString());
    }

    public static T Load<T>(string key)
    {
        if (!Data.ContainsKey(key))
        {
            throw new System.Collections.Generic.KeyNotFoundException("ES3: no key " + key);
        }
        return data[key].Deserialize<T>();
    }
}
