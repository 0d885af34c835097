/*
 * Each read of Value fetches T through the framework's Singleton<T>.Get<T>().
 */
using QuaviTro.Framework.ToolBelt.DesignPatterns;

namespace QuaviTro.WebBandit.Common
{
    public static class Locator<T> where T : new()
    {
        public static T Value
        {
            get { return Singleton<T>.Get<T>(); }
        }
    }
}
