/*
 * Pairs miner settings with a view model kept as text: SetViewModel serializes an object and
 * Base64-encodes the result into ViewModel, and GetViewModel reverses both steps for the given
 * type.
 */
namespace QuaviTro.WebBandit.Models.Entity
{
    using System;
    using System.Text;
    using Framework;
    using Framework.ToolBelt.Serialization;

    public class MinerData
    {
        public MinerSettings Settings
        { get; set; }

        public string ViewModel
        { get; set; }

        public void SetViewModel(object data)
        {
            string json = Serializer.Serialize(data);
            ViewModel = Base64.Base64Encode(json);
        }

        public object GetViewModel(Type type)
        {
            string json = Base64.Base64Decode(ViewModel);

            // The decoded text is read as UTF-8 and turned into an instance of the type passed in.
            return Serializer.Deserialize(type, json, Encoding.UTF8);
        }
    }
}
