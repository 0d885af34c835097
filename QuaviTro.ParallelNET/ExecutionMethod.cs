/*
 * Whether observers run one after another or in parallel.
 */
namespace QuaviTro.ParallelNET
{
    public enum ExecutionMethod
    {
        Sequential,
        Parallel
    }
}
