/*
 * Constants for the file dialogs' document, text and CSV formats, plus a settable results file
 * name.
 */
namespace QuaviTro.WebBandit.UI.ViewModels
{
    public class FileViewModel
    {
        public const string WebMinerFileExtension = "wmr";
        public const string TextFileExtension     = "txt";
        /// <summary>
        /// Filters use the file dialog's 'label|pattern' form, while the extension constants carry
        /// no leading dot.
        /// </summary>
        public const string Filter                = "Web Miner Document|*.wmr";
        public const string TextFilter            = "Text Files|*.txt";
        public const string CsvFileExtension      = "csv";
        public const string CsvFilter = "Comma Separated Values|*.csv";

        public string ResultsFilename { get; set; }
    }
}
