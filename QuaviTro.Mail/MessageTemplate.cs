using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace QuaviTro.Mail
{
    /// <summary>
    /// Represents a message body template. 
    /// How text fragments are replaced can be controlled via this template class and configured as required, for example:
    /// <example>
    /// OrderTemplate order = new
    ///             {
    ///                 CustomerName = "Customer X",
    ///                 OrderDate = DateTime.Now,
    ///                 Id = 123456,
    ///                 Items = new List<Product>()
    ///             };
    ///             
    /// Given a template of:
    /// Dear {CustomerName}, thank for ordering on {OrderDate}.
    /// Order reference is {Id}
    /// 
    /// string body = new MessageTemplate().FromText(path)
    ///             .DataFrom(order)
    ///             .BetweenBraces()
    ///             .ToString()
    ///            
    /// Message will render as "Dear Customer X, thank for ordering on 01.01.2013.  Order reference is 123456"
    /// </example>
    /// </summary>
    public class MessageTemplate : IMessageTemplate
    {
        #region Configuration

        /// <summary>
        /// Several delimiter styles can be switched on together, and they are combined into one
        /// alternation pattern.
        /// </summary>
        class Configuration
        {
            public Configuration()
            {
                ValidationMessages = new List<string>();
            }

            public string Text { get; set; }
            public object Data { get; set; }

            public bool BetweenBraces { get; set; }

            public bool BetweenSquareBrackets { get; set; }

            public bool BetweenParenthesis { get; set; }

            /// <summary>
            /// Only the data object is checked. The messages of an earlier call are dropped first,
            /// so repeated ToString calls report each error once.
            /// </summary>
            public bool Validate()
            {
                ValidationMessages.Clear();
                if (Data == null)
                {
                    ValidationMessages.Add("No data has been added to the template");
                    return false;
                }
                return true;
            }
            public List<string> ValidationMessages { get; private set; }
        }
        #endregion

        readonly Configuration _configuration = new Configuration();

        /// <summary>
        /// Loads the template from a Uri.  Can load a file or retrieve a File via http/s
        /// </summary>
        /// <param name="templateLocation">Uri pointing to a template file</param>
        /// <returns>IMessageTemplate</returns>
        public IMessageTemplate FromUri(Uri templateLocation)
        {
            if (templateLocation != null)
            {
                // File and UNC URIs are read from LocalPath; any other scheme goes through
                // WebRequest.
                if (templateLocation.IsFile || templateLocation.IsUnc)
                {
                    using (StreamReader reader = new StreamReader(templateLocation.LocalPath))
                    {
                        _configuration.Text = reader.ReadToEnd();
                    }
                }
                else
                {
                    HttpWebRequest request = WebRequest.Create(templateLocation) as HttpWebRequest;
                    if (request == null)
                    {
                        // A scheme that is not HTTP leaves the text empty instead of throwing.
                        _configuration.Text = string.Empty;
                    }
                    else
                    {
                        using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
                        {
                            if (response == null)
                            {
                                _configuration.Text = string.Empty;
                            }
                            else
                            {
                                Stream stream = response.GetResponseStream();
                                if (stream != null)
                                {
                                    using (StreamReader reader = new StreamReader(stream))
                                    {
                                        _configuration.Text = reader.ReadToEnd();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // A null URI leaves the previous text unchanged.
            return this;
        }

        public IMessageTemplate FromFile(string path)
        {
            using (StreamReader reader = new StreamReader(path))
            {
                _configuration.Text = reader.ReadToEnd();
            }
            return this;
        }

        public IMessageTemplate FromText(string text)
        {
            _configuration.Text = text;
            return this;
        }

        /// <summary>
        /// Stores the object as-is and reads it through reflection at render time, so later changes
        /// to it show up in the output.
        /// </summary>
        public IMessageTemplate DataFrom<T>(T data)
        {
            _configuration.Data = data;
            return this;
        }

        public IMessageTemplate BetweenBraces()
        {
            _configuration.BetweenBraces = true;
            return this;
        }

        public IMessageTemplate BetweenSquareBrackets()
        {
            _configuration.BetweenSquareBrackets = true;
            return this;
        }

        public IMessageTemplate BetweenParenthesis()
        {
            _configuration.BetweenParenthesis = true;
            return this;
        }

        /// <summary>
        /// Each call renders again from the stored text and data.
        /// </summary>
        public override string ToString()
        {
            if (_configuration.Validate())
            {
                StringBuilder pattern = new StringBuilder();
                if (_configuration.BetweenBraces)
                {
                    pattern.Append(@"\{.*?\}");//Find {variable}
                }

                if (_configuration.BetweenSquareBrackets)
                {
                    if (pattern.Length > 0) pattern.Append("|");
                    pattern.Append(@"\[(.*?)\]"); //Find [variable]
                }

                if (_configuration.BetweenParenthesis)
                {
                    if (pattern.Length > 0) pattern.Append("|");
                    pattern.Append(@"\(.*?\)"); //Find (variable)
                }

                // If no delimiter style was chosen there are no placeholders, and the text is
                // returned as it is.
                if (pattern.Length == 0)
                {
                    return _configuration.Text;
                }
                Regex regex = new Regex(pattern.ToString());
                // A null template text makes Matches throw ArgumentNullException.
                MatchCollection matches = regex.Matches(_configuration.Text);

                StringBuilder template = new StringBuilder(_configuration.Text);

                foreach (Match match in matches)
                {
                    // Remove the brace, square bracket or parenthesis to leave the property name
                    object val = GetValue(match.Value) ?? string.Empty;
                    // StringBuilder.Replace changes every occurrence, so a repeated placeholder is
                    // replaced on its first match and the later matches find nothing to replace.
                    template.Replace(match.Value, val.ToString());
                }
                return template.ToString();
            }
            throw new InvalidTemplateException(string.Join("|", _configuration.ValidationMessages.ToList()));
        }

        private object GetValue(string name)
        {
            // Uses the runtime type, so members of the actual object are found even when DataFrom
            // was called with a base type.
            Type t = _configuration.Data.GetType();
            // Removes one delimiter character from each end; for example "{Id}" becomes "Id".
            // Matching is case-sensitive, and spaces inside the delimiters are kept.
            string member = name.Substring(1, name.Length - 2);

            PropertyInfo property = t.GetProperty(member, BindingFlags.Public | BindingFlags.Instance);
            if (property != null)
            {
                return property.GetValue(_configuration.Data, null);
            }

            FieldInfo field = t.GetField(member, BindingFlags.Public | BindingFlags.Instance);
            // Returns the placeholder unchanged when no public instance property or field matches,
            // so unknown tokens stay in the text.
            return field != null ? field.GetValue(_configuration.Data) : name;
        }
    }

}
