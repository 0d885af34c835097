/*
 * Thrown by MessageTemplate.ToString when its data validation fails; a message is required.
 */
using System;

namespace QuaviTro.Mail
{
    public class InvalidTemplateException : Exception
    {
        public InvalidTemplateException(string message)
            : base(message)
        {
        }
    }
}
