/*
 * A miner that can also display its mined artifacts.
 */
namespace QuaviTro.WebBandit.Models
{
    public interface IViewMinerArtifacts : IMiner
    {
        void ShowMinerArtifacts();
    }
}
