/*
 * Reset-or-replace contract; the in modifier lets an IUpdate<Base> stand in for an
 * IUpdate<Derived>.
 */
namespace QuaviTro.WebBandit.Models
{
    public interface IUpdate<in T>
    {
        void    Clear   ();

        void    Update  (T replacement);
    }
}
