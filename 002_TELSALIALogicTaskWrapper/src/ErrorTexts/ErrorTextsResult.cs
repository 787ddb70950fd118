namespace TELSALIA.Logic.TaskWrapper.ErrorTexts
{
    /// <summary>
    /// The English and the localized text of one result code.
    /// </summary>
    public class ErrorTextsResult
    {
        public string English { get; set; }

        public string Localized { get; set; }
    }
}
