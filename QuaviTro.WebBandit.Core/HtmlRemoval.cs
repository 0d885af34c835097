namespace QuaviTro.WebBandit.Core
{
    /// <summary>
    /// Removes HTML markup from text.
    /// </summary>
    public static class HtmlRemoval
    {
        /// <summary>
        /// Replaces every run from a '&lt;' to the next '&gt;', both included, by one space, in one
        /// pass over the characters, so words in adjacent elements stay apart; the text between
        /// tags is kept as it is, entities included. For example,
        /// "&lt;li&gt;one&lt;/li&gt;&lt;li&gt;two&lt;/li&gt;" gives " one  two ".
        /// </summary>
        /// <param name="source">The markup.</param>
        /// <returns>The text without its tags.</returns>
        public static string StripTagsCharArray(string source)
        {
            if (string.IsNullOrEmpty(source)) return source;

            // A tag is at least two characters long, so its space never outgrows the source.
            var array = new char[source.Length];
            var arrayIndex = 0;
            var inside = false;

            foreach (var letter in source)
            {
                if (letter == '<')
                {
                    inside = true;
                    continue;
                }

                if (letter == '>')
                {
                    if (inside)
                    {
                        array[arrayIndex] = ' ';
                        arrayIndex++;
                    }

                    inside = false;
                    continue;
                }

                if (!inside)
                {
                    array[arrayIndex] = letter;
                    arrayIndex++;
                }
            }

            return new string(array, 0, arrayIndex);
        }
    }
}
