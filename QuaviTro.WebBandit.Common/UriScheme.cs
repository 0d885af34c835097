/*
 * Lists URI schemes, each with its text form in a Description attribute; NetPipe, for example,
 * maps to "net.pipe" because dots can't appear in member names.
 */
using System.ComponentModel;

namespace QuaviTro.WebBandit.Common
{
    public enum UriScheme
    {
        /// <summary>
        /// Members take implicit values from 0 in declaration order, so reordering them changes the
        /// stored numbers.
        /// </summary>
        [Description("File")]
        File,
        [Description("ftp")]
        Ftp,
        [Description("gopher")]
        Gopher,
        [Description("http")]
        Http,
        [Description("https")]
        Https,
        [Description("ldap")]
        Ldap,
        [Description("mailto")]
        Mailto,
        [Description("net.pipe")]
        NetPipe,
        [Description("net.tcp")]
        NetTcp,
        [Description("news")]
        News,
        [Description("nntp")]
        Nntp,
        [Description("telnet")]
        Telnet,
        [Description("uuid")]
        Uuid,
    }
}
