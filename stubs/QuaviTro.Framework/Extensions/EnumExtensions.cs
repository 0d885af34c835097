// Stand-in for the maker's framework library (QuaviTro.Framework), which no registry serves: only the members this tree calls, written from its callers.
using System.ComponentModel;
using System.Linq;

namespace QuaviTro.Framework.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The text of the value's Description attribute, or the value's name when it has none.
        /// </summary>
        public static string GetDescription<T>(this T value)
        {
            var field = value.GetType().GetField(value.ToString());
            var attribute = field == null ? null : field.GetCustomAttributes(typeof(DescriptionAttribute), false).Cast<DescriptionAttribute>().FirstOrDefault();
            return attribute == null ? value.ToString() : attribute.Description;
        }
    }
}
