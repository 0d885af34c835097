/*
 * Holds a miner's mined artifacts, its regular expression strings in an observable collection, and
 * an artifact JSON format; IUpdate lets it be cleared or replaced.
 */
using QuaviTro.Framework;
using QuaviTro.WebBandit.Models.Models;
using QuaviTro.WebBandit.Models.ValueTypes;

namespace QuaviTro.WebBandit.Models
{
    public interface IMinerViewModel : IViewModel, IUpdate<IMinerViewModel>
    {
        ArtifactsModel              MinedArtifacts      { get; set; }

        ObservableRangeCollection<string>    RegularExpressions   { get; set; }

        string                      ArtifactJsonFormat  { get; set; }
    }
}
