/*
 * Carries five string values, Subject, Description, RequesterEmail, Type and Name, as plain
 * auto-properties that start null and raise no change notifications.
 */
namespace QuaviTro.WebBandit.Models.Models
{
    public class ZendeskTicketModel
    {
        public string Subject
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        public string RequesterEmail
        {
            get;
            set;
        }

        public string Type
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }
    }
}
