/*
 * Named repeat counts. Zero is named Infinite.
 */
namespace QuaviTro.ParallelNET
{
    public enum WorkRecurrence : int
    {
        Infinite = 0
    }
}
