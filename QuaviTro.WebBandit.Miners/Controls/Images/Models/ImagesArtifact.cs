using QuaviTro.WebBandit.Models;

namespace QuaviTro.WebBandit.Miners.Controls.Images.Models
{
    /// <summary>
    /// The absolute URL of an image, kept as the artifact's value; the image gallery reads these
    /// URLs back from the miner's output file, one a line.
    /// </summary>
    public class ImagesArtifact : Artifact
    {
        public ImagesArtifact(string imageUrl)
            : base(imageUrl)
        {
        }
    }
}
