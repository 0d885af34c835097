using System;

namespace QuaviTro.Mail
{
    /// <summary>
    /// Implementations are turned into body text through ToString.
    /// </summary>
    public interface IMessageTemplate
    {
        /// <summary>
        /// Loads a template from Uri
        /// May be a file on disk {file://} or a web-resource {http/s}
        /// <example>
        /// order.FromUri(new Uri(@"file://c:\files\template.html"));
        /// order.FromUri(new Uri(@"http://www.google.com/images/logo.gif"));
        /// </example>
        /// </summary>
        IMessageTemplate FromUri(Uri templateLocation);
        /// <summary>
        /// Loads a template from a file on disk
        /// <example>
        /// order.FromFile(@"c:\files\template.html");
        /// </example>
        /// </summary>
        IMessageTemplate FromFile(string path);

        /// <summary>
        /// Loads a template from a string
        /// <example>
        /// order.FromText("This is a random body.  Replace Me!")
        /// </example>
        /// </summary>
        IMessageTemplate FromText(string text);

        /// <summary>
        /// The data object to read template values from
        /// </summary>
        IMessageTemplate DataFrom<T>(T data);

        /// <summary>
        /// Each style can be turned on but never off, and several can be combined in one template.
        /// </summary>
        IMessageTemplate BetweenBraces();
        IMessageTemplate BetweenSquareBrackets();
        IMessageTemplate BetweenParenthesis();
    }
}
