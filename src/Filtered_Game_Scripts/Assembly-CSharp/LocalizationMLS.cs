using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using AllaVex.GameLogic.Localization.Models.impl;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The localization service (MLS): the texts of the player's language by key.
/// The texts come from the language files that the game downloads from the server
/// (one file a language, <see cref="GetLanguageFilePath"/>: the LanguageData JSON, {"lng", "ver", "objs": [{"type", "key", "val"}]}).
/// They are read when the service starts and on <see cref="Init"/>, after the files were updated.
/// A key without a text reads as the key itself.
/// </summary>
public class LocalizationMLS : Singleton<LocalizationMLS>
{
    private const string LanguagesFolderName = "MLS";
    private const string DefaultLanguage = "en";

    private static readonly Regex RichTextTags = new Regex("<[^<>]+>", RegexOptions.Compiled);

    private readonly Dictionary<string, LanguageData> _languages =
        new Dictionary<string, LanguageData>(StringComparer.OrdinalIgnoreCase);

    private Dictionary<string, string> _texts = new Dictionary<string, string>();

    /// <summary>Raised each time the texts were (re)loaded by <see cref="Init"/>.</summary>
    public event Action OnInited;

    /// <summary>Raised when the texts of the current language changed: views set their texts again.</summary>
    public event Action OnChangedLanguage;

    public bool IsInited { get; private set; }

    /// <summary>The language whose texts <see cref="GetText"/> gives; null while no language file is there.</summary>
    private string _currentLanguage;

    /// <summary>The folder that holds the downloaded language files.</summary>
    private static string LanguagesFolder
    {
        get { return Path.Combine(Application.persistentDataPath, LanguagesFolderName); }
    }

    /// <summary>Where the file of <paramref name="language"/> is kept (written when the server has a newer version).</summary>
    public static string GetLanguageFilePath(string language)
    {
        return Path.Combine(LanguagesFolder, language + ".json");
    }

    private void Awake()
    {
        Init();
    }

    /// <summary>
    /// (Re)reads the language files, chooses the player's language among them,
    /// then raises <see cref="OnInited"/> and <see cref="OnChangedLanguage"/>.
    /// </summary>
    public void Init()
    {
        LoadLanguageFiles();

        _currentLanguage = ChooseLanguage();

        var texts = new Dictionary<string, string>();
        LanguageData current;
        if (_currentLanguage != null && _languages.TryGetValue(_currentLanguage, out current) && current.LanguageObjects != null)
        {
            foreach (var languageObject in current.LanguageObjects)
            {
                if (languageObject == null || string.IsNullOrEmpty(languageObject.Key))
                {
                    continue;
                }

                texts[languageObject.Key] = languageObject.Value;
            }
        }

        _texts = texts;
        IsInited = true;

        if (OnInited != null)
        {
            OnInited();
        }

        if (OnChangedLanguage != null)
        {
            OnChangedLanguage();
        }
    }

    /// <summary>The version of the local file of <paramref name="language"/>; 0 when there is none.</summary>
    public int GetVersion(string language)
    {
        LanguageData data;
        if (language != null && _languages.TryGetValue(language, out data))
        {
            return data.LanguageVersion;
        }

        return 0;
    }

    /// <summary>
    /// The text of <paramref name="key"/> in the current language, or the key itself when there is no text for it.
    /// Unless <paramref name="isRichText"/>, the rich-text tags (&lt;b&gt;, &lt;color=...&gt;, ...) are taken out.
    /// </summary>
    public string GetText(string key, bool isRichText = true)
    {
        if (string.IsNullOrEmpty(key))
        {
            return key ?? string.Empty;
        }

        string text;
        if (!_texts.TryGetValue(key, out text) || text == null)
        {
            return key;
        }

        return isRichText ? text : RichTextTags.Replace(text, string.Empty);
    }

    private void LoadLanguageFiles()
    {
        _languages.Clear();

        var folder = LanguagesFolder;
        if (!Directory.Exists(folder))
        {
            return;
        }

        foreach (var file in Directory.GetFiles(folder, "*.json"))
        {
            try
            {
                var data = JsonConvert.DeserializeObject<LanguageData>(File.ReadAllText(file));
                if (data == null)
                {
                    continue;
                }

                if (string.IsNullOrEmpty(data.LanguageName))
                {
                    data.LanguageName = Path.GetFileNameWithoutExtension(file);
                }

                _languages[data.LanguageName] = data;
            }
            catch (Exception e)
            {
                Debug.LogError(string.Format("LocalizationMLS: can't read the language file {0}: {1}", file, e.Message));
            }
        }
    }

    /// <summary>
    /// The player's language: the device's (by its code, e.g. "ru", or its name, e.g. "Russian") when there is a file of it,
    /// else English, else any language there is.
    /// </summary>
    private string ChooseLanguage()
    {
        if (_languages.Count == 0)
        {
            return null;
        }

        var culture = CultureInfo.CurrentUICulture;
        var neutral = culture.IsNeutralCulture || culture.Parent == null ? culture : culture.Parent;
        var candidates = new[]
        {
            culture.Name,
            culture.TwoLetterISOLanguageName,
            culture.ThreeLetterISOLanguageName,
            neutral.EnglishName,
            DefaultLanguage,
            "English"
        };

        foreach (var candidate in candidates)
        {
            if (!string.IsNullOrEmpty(candidate) && _languages.ContainsKey(candidate))
            {
                return _languages[candidate].LanguageName;
            }
        }

        var names = new List<string>(_languages.Keys);
        names.Sort(StringComparer.OrdinalIgnoreCase);
        return names[0];
    }
}
