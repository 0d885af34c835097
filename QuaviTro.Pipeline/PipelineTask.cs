using System;

namespace QuaviTro.Pipeline
{
    /// <summary>
    /// The IPipelineTask that PipelineScheduler queues for each pushed action.
    /// </summary>
    internal class PipelineTask : IPipelineTask
    {
        private readonly Action _action;

        /// <summary>
        /// Stamps the arrival time, which is also when the wait that PriorityScheduler boosts on begins.
        /// </summary>
        public PipelineTask(Action action)
        {
            _action = action;
            ArrivalTime = DateTime.Now;
            PriorityBoostTime = ArrivalTime;
            Priority = TaskPriority.Normal;
            OriginalPriority = TaskPriority.Normal;
        }

        public void Execute()
        {
            _action();
        }

        public DateTime ArrivalTime { get; set; }
        public TaskPriority Priority { get; set; }
        public TaskExecutionResult ExecutionResult { get; set; }
        public TaskPriority OriginalPriority { get; set; }
        public DateTime PriorityBoostTime { get; set; }
    }
}
