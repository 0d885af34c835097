/*
 * Passes the given Atom address unchanged to the Artifact base constructor and adds nothing else.
 */
namespace QuaviTro.WebBandit.Miners.Controls.Atom.Models
{
    using QuaviTro.WebBandit.Models;

    public class AtomArtifact : Artifact
    {
        public AtomArtifact(string atomUrl)
            : base(atomUrl)
        {
        }
    }
}
