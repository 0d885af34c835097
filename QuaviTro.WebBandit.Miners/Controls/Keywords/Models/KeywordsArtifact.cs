using QuaviTro.WebBandit.Models;

namespace QuaviTro.WebBandit.Miners.Controls.Keywords.Models
{
    /// <summary>
    /// A keyword and how often it occurs on a page. The keyword is the artifact's value, so
    /// artifacts compare equal by keyword alone, whatever their page or count.
    /// </summary>
    public class KeywordsArtifact : Artifact
    {
        public KeywordsArtifact(string url, string keyword, int count)
            : base(keyword)
        {
            Url = url;
            Keyword = keyword;
            Count = count;
        }

        /// <summary>The page the keyword was found on.</summary>
        public string Url { get; set; }

        public string Keyword { get; set; }

        /// <summary>How often the keyword occurs on the page.</summary>
        public int Count { get; set; }

        /// <summary>
        /// The url|keyword|count line that KeywordsMiner.CreateArtifact reads back, for example
        /// "http://www.example.com|mining|3".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}|{1}|{2}", Url, Keyword, Count);
        }
    }
}
