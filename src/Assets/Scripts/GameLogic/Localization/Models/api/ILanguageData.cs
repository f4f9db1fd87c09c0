/*
 * Data for one language: its name, an integer version and its list of localized objects.
 */
namespace AllaVex.GameLogic.Localization.Models.api
{
    using System.Collections.Generic;
    using impl;

    public interface ILanguageData
    {
        string LanguageName { get; set; }
        int LanguageVersion { get; set; }
        List<LanguageObject> LanguageObjects { get; set; }
    }
}
