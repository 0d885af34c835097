/*
 * Picks the task that arrived earliest, first come first served; null or empty input yields null.
 */
using System.Linq;

namespace QuaviTro.Pipeline
{
    public class FcfsScheduler : IPipelineTaskScheduler
    {
        public IPipelineTask Next(System.Collections.Generic.IEnumerable<IPipelineTask> tasks)
        {
            return tasks == null ? null : tasks.OrderBy(task => task.ArrivalTime).FirstOrDefault();
        }
    }
}
