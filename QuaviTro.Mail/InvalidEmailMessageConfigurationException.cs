/*
 * Thrown by FluentMail when validation fails; the message joins every error with a pipe.
 */
using System;

namespace QuaviTro.Mail
{
    public class InvalidEmailMessageConfigurationException : Exception
    {
        public InvalidEmailMessageConfigurationException()
        {
        }
        public InvalidEmailMessageConfigurationException(string message) : base(message)
        {
        }
    }
}
