namespace QuaviTro.WebBandit.Miners.Controls.Microformats.Models
{
    using QuaviTro.WebBandit.Models;

    /// <summary>
    /// The text one converter made of one format found on a page (HTML, JSON, text or XML), kept
    /// as the artifact's value.
    /// </summary>
    public class MicroformatsArtifact : Artifact
    {
        public MicroformatsArtifact(string microformats)
            : base(microformats)
        {
        }
    }
}
