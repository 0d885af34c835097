using QuaviTro.WebBandit.Models;

namespace QuaviTro.WebBandit.Miners.Controls.Documents.Models
{
    /// <summary>
    /// The absolute URL of a document, kept as the artifact's value; the document gallery reads
    /// these URLs back from the miner's output file, one a line.
    /// </summary>
    public class DocumentsArtifact : Artifact
    {
        public DocumentsArtifact(string documentUrl)
            : base(documentUrl)
        {
        }
    }
}
