/*
 * Packs strings into one encrypted token and back: Encode joins them with '|' and encrypts under
 * the stored key, and Decode decrypts and splits on '|'.
 */
using QuaviTro.WebBandit.Common.Cryptography;

namespace QuaviTro.WebBandit.Common.Arguments
{
    public class ArgumentBuilder
    {
        private readonly string _securityKey;

        public ArgumentBuilder(string securityKey)
        {
            _securityKey = securityKey;
        }

        public string Encode(params string[] args)
        {
            var joinedText = string.Join("|", args);
            var encryptedArgs = new Cypher(_securityKey).Encrypt(joinedText);
            return encryptedArgs;
        }

        public string[] Decode(string encodedArgs)
        {
            var argsAsJoinedText = new Cypher(_securityKey).Decrypt(encodedArgs);
            // An argument that itself holds '|' comes back split into extra elements, and encoding
            // zero arguments decodes to one empty string.
            var args = argsAsJoinedText.Split('|');
            return args;
        }

    }
}
