/*
 * Describes a unit of work plus the scheduling data that schedulers read and the pipeline fills
 * in.
 */
using System;

namespace QuaviTro.Pipeline
{
    public interface IPipelineTask
    {
        void Execute();

        DateTime ArrivalTime { get; set; }
        TaskPriority Priority { get; set; }
        TaskExecutionResult ExecutionResult { get; set; }
        TaskPriority OriginalPriority { get; set; }
        DateTime PriorityBoostTime { get; set; }
    }
}
