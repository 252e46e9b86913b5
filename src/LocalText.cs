using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// This script contains the strings used for a specific localization language.
/// </summary>
/// 
[AddComponentMenu("Scripts/LocalText")]
public class LocalText : MonoBehaviour
{
    protected const string kValuesPath = "/TextAssets/Local Dictionary.txt";
    protected const string kValuesPathES = "/TextAssets/ES Dictionary.txt";
    protected const string kValuesPathFR = "/TextAssets/FR Dictionary.txt";
    protected const string kValuesPathDE = "/TextAssets/DE Dictionary.txt";
    protected const string kValuesPathIT = "/TextAssets/IT Dictionary.txt";
    protected const string kValuesPathRU = "/TextAssets/RU Dictionary.txt";

    /// <summary>
    /// Since this script is primarily a container, it's best to have a singleton instance for easy access to the values.
    /// </summary>

    protected static LocalText m_instance;

    /// <summary>
    /// The actual localization dictionary.
    /// </summary>
    protected static Dictionary<string, string> m_dictionary;
    /// <summary>
    /// Loads lazily on first access; if every file read fails, the dictionary stays empty and keys
    /// are reported as not found.
    /// </summary>
    protected static Dictionary<string, string> TextDictionary
    {
        get
        {
            if (m_dictionary == null)
                LoadText();

            return m_dictionary;
        }
    }

    // Set this to the table csv.
    public TextAsset m_keysFile;

    /// <summary>
    /// The framework supports 3 different localization modes:
    /// Off - Returns the key itself.
    /// Development - Loads the phrase from a file, falling back to the key.
    /// On - Loads the phrase from a file.
    /// </summary>
    public LocalizationMode m_mode;

    public static void RequestReload()
    {
        // Throws if no LocalText has run Awake yet, because m_instance is only set there.
        if (m_instance.m_mode != LocalizationMode.Off)
            LoadText();
        else
            Debug.LogError("Dictionary can't be reloaded because localization is disabled");
    }

    /// <summary>
    /// Loads up a phrase table file for production into the dictionary.
    /// </summary>
    protected static void LoadText()
    {
        // Keys and values pair by line number, so both files must keep the same line order.
        string[] keys = m_instance.m_keysFile.text.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
        m_dictionary = new Dictionary<string, string>(keys.Length);

        string[] values = null;
        try
        {
            string path;
            switch (Application.systemLanguage)
            {
                case SystemLanguage.French:
                    path = Application.dataPath + kValuesPathFR;
                    break;
                case SystemLanguage.Spanish:
                    path = Application.dataPath + kValuesPathES;
                    break;
                case SystemLanguage.Italian:
                    path = Application.dataPath + kValuesPathIT;
                    break;
                case SystemLanguage.German:
                    path = Application.dataPath + kValuesPathDE;
                    break;
                case SystemLanguage.Russian:
                    path = Application.dataPath + kValuesPathRU;
                    break;
                default:
                    path = Application.dataPath + kValuesPath;
                    break;
            }

            values = System.IO.File.ReadAllLines(path);
        }
        catch (Exception e)
        {
            Debug.LogError("Couldn't load local dictionary: " + e);
            try
            {
                Debug.LogError("Attempting fallback to English dictionary...");
                values = System.IO.File.ReadAllLines(Application.dataPath + kValuesPath);
            }
            catch (Exception e2)
            {
                Debug.LogError("Fallback failed:" + e2);
                return;
            }
        }

        // Extra lines in the longer file are ignored.
        for (int idx = 0; idx < keys.Length && idx < values.Length; ++idx)
        {
            // The duplicate check uses the stored, unescaped key, so the first of two keys that
            // unescape alike wins.
            string key = Stringx.InterpretEscapeStrings(keys[idx]);
            if (!m_dictionary.ContainsKey(key))
                m_dictionary.Add(key, Stringx.InterpretEscapeStrings(values[idx]));
        }
    }

    /// <summary>
    /// The main method call: use this method to get the phrase for a key.
    /// </summary>
    public static string Get(string key)
    {
        // Disabled mode returns keys without ever loading the dictionary.
        if (m_instance.m_mode == LocalizationMode.Off) return key;

        if (TextDictionary.ContainsKey(key))
            return TextDictionary[key];

        if (m_instance.m_mode == LocalizationMode.Development) return key;
        // Only Development mode echoes a missing key; other modes return a visible marker.
        return "<key not found>";
    }

    protected void Awake()
    {
        if (m_instance)
            Debug.LogError("Duplicate LocalText instance!");

        // A duplicate still replaces the earlier instance after the error is logged.
        m_instance = this;
    }
}

public class Localizable : System.Attribute { }
