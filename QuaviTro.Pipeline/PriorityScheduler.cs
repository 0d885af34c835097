/*
 * Picks the most urgent task. It first raises by one step the priority of every task whose boost
 * time lies further back than the wait time. It then takes the highest priority and, among equals,
 * the earliest arrival.
 */
using System.Collections.Generic;
using System.Linq;

namespace QuaviTro.Pipeline
{
    public class PriorityScheduler : IPipelineTaskScheduler
    {
        public PriorityScheduler()
            : this(System.TimeSpan.FromMinutes(5))
        {
        }

        public PriorityScheduler(System.TimeSpan priorityBoostWaitTime)
        {
            _priorityBoostWaitTime = priorityBoostWaitTime;
        }

        public IPipelineTask Next(IEnumerable<IPipelineTask> tasks)
        {
            if (tasks == null)
                return null;

            // Materialized once so that boosting and ordering see the same task objects.
            var pipelineTasks = tasks as IPipelineTask[] ?? tasks.ToArray();

            foreach (var task in pipelineTasks.Where(task => task.PriorityBoostTime < System.DateTime.Now - _priorityBoostWaitTime))
            {
                BoostPriority(task);
            }

            return pipelineTasks.OrderByDescending(task => task.Priority).ThenBy(task => task.ArrivalTime).FirstOrDefault();
        }

        private void BoostPriority(IPipelineTask task)
        {
            var taskPriorities = System.Enum.GetValues(typeof (TaskPriority)).Cast<int>();
            var max = taskPriorities.Max();

            // Highest (2) is the enum maximum; e.g. BelowNormal (-1) becomes Normal (0), while
            // Highest stays.
            if ((int) task.Priority >= max) return;
            task.Priority = (TaskPriority) ((int) task.Priority + 1);
        }

        private readonly System.TimeSpan _priorityBoostWaitTime;
    }
}
