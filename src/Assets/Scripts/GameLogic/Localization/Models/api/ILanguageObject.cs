namespace AllaVex.GameLogic.Localization.Models.api
{
    /// <summary>
    /// One localized entry. The same Key can appear in several languages, each with its own Value.
    /// </summary>
    public interface ILanguageObject
    {
        /// <summary>
        /// тип обьекта
        /// </summary>
        int Type { get; set; }

        /// <summary>
        /// ключь объекта
        /// </summary>
        string Key { get; set; }

        /// <summary>
        /// значение объекта в конкретном языке
        /// </summary>
        string Value { get; set; }
    }
}
