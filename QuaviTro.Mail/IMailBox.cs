/*
 * Contract for an email address with its display name and name encoding.
 */
using System.Text;

namespace QuaviTro.Mail
{
    public interface IMailBox
    {
        string DisplayName { get; set; }
        Encoding DisplayNameEncoding { get; set; }
        string Address { get; set; }
    }
}
