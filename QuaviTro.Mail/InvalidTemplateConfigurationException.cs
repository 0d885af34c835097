/*
 * Exception type with no members of its own beyond defaults.
 */
using System;

namespace QuaviTro.Mail
{
    public class InvalidTemplateConfigurationException : Exception
    {
    }
}
