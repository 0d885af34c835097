// Stand-in for the maker's framework library (QuaviTro.Framework), written from its callers in this tree.
namespace QuaviTro.Framework
{
    /// <summary>
    /// Base of the persisted entities: two entities are equal when they are of the same type and have the same Id.
    /// </summary>
    public abstract class Entity
    {
        public int Id { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as Entity;
            return other != null && other.GetType() == GetType() && other.Id == Id;
        }

        public override int GetHashCode()
        {
            return GetType().GetHashCode() ^ Id.GetHashCode();
        }
    }
}
