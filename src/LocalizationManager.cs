using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Loads the shipped localization data on Awake and becomes the instance LocalizedText and Tutorial
/// read their texts from.
/// </summary>
public class LocalizationManager : MonoBehaviour
{
    public static LocalizationManager instance;

    private Dictionary<string, string> localizedText;

    void Awake()
    {
        instance = this;
        localizedText = new Dictionary<string, string>();
        string json = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "localization.json"));
        LocalizationData data = JsonUtility.FromJson<LocalizationData>(json);
        for (int i = 0; i < data.items.Length; i++)
        {
            localizedText[data.items[i].key] = data.items[i].value;
        }
    }

    /// <summary>
    /// A key with no value gives the key itself.
    /// </summary>
    public string GetLocalizetedValue(string key)
    {
        string value;
        return localizedText.TryGetValue(key, out value) ? value : key;
    }
}
