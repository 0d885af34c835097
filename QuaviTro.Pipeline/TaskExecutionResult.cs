/*
 * Records a run: Started and StartTime are set first, Completed and CompletionDate only if Execute
 * returns.
 */
using System;

namespace QuaviTro.Pipeline
{
    public class TaskExecutionResult
    {
        public bool Completed { get; set; }
        public DateTime CompletionDate { get; set; }
        public DateTime StartTime { get; set; }
        public bool Started { get; set; }
    }
}
