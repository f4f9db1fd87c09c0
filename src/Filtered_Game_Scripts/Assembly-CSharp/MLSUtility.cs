using System;
using System.IO;
using AllaVex.GameLogic.Localization.Models.api;
using AllaVex.GameLogic.Localization.Models.impl;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Tools of the localization service (MLS): keeps the languages that came from the server as the language files
/// that <see cref="LocalizationMLS"/> reads (one file a language, at <see cref="LocalizationMLS.GetLanguageFilePath"/>,
/// the LanguageData JSON). A language the server sent replaces its old file; the other files stay as they are.
/// </summary>
public static class MLSUtility
{
    public static void UpdateLanguageFiles(ILocalizationData localizationData)
    {
        if (localizationData == null || localizationData.LanguageDatas == null)
        {
            return;
        }

        foreach (var languageData in localizationData.LanguageDatas)
        {
            SaveLanguageFile(languageData);
        }
    }

    private static void SaveLanguageFile(LanguageData languageData)
    {
        if (languageData == null || string.IsNullOrEmpty(languageData.LanguageName))
        {
            return;
        }

        var path = LocalizationMLS.GetLanguageFilePath(languageData.LanguageName);
        try
        {
            var folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            File.WriteAllText(path, JsonConvert.SerializeObject(languageData));
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("MLSUtility: can't write the language file {0}: {1}", path, e.Message));
        }
    }
}
