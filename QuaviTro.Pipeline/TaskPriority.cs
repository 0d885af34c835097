/*
 * Larger values rank higher; boosting adds one, up to Highest.
 */
namespace QuaviTro.Pipeline
{
    public enum TaskPriority
    {
        Highest = 2,
        AboveNormal = 1,
        Normal = 0,
        BelowNormal = -1,
        Lowest = -2,
    }
}
