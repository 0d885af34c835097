/*
 * Chooses which of the waiting tasks should run next, or null.
 */
using System.Collections.Generic;

namespace QuaviTro.Pipeline
{
    public interface IPipelineTaskScheduler
    {
        IPipelineTask Next(IEnumerable<IPipelineTask> tasks);
    }
}
