/*
 * Runs pipeline tasks off the calling thread, either on the thread pool or on a new thread for
 * each task. A task is only dispatched when it holds a token. The worker stamps the task's
 * execution result, runs it, and always disposes the token afterwards, counting running work in an
 * interlocked counter.
 */
using System.Threading;

namespace QuaviTro.Pipeline
{
    internal class WorkPipeline
    {
        private readonly bool _useThreadPool;
        private int _activeWorkStreams;

        public WorkPipeline(bool useThreadPool = true)
        {
            _useThreadPool = useThreadPool;
        }

        public void Execute(InternalPipelineTask task)
        {
            if (task.Token == null)
                return;

            if (_useThreadPool)
            {
                ThreadPool.QueueUserWorkItem(ExecuteTask, task);
            }
            else
            {
                var thread = new Thread(ExecuteTask);
                thread.Start(task);
            }
        }

        private void ExecuteTask(object state)
        {
            var workItem = state as InternalPipelineTask;
            if (workItem == null)
                return;

            // Both must be present; otherwise the counter and the result stay untouched.
            if (workItem.Token == null || workItem.Task == null)
                return;

            //increment active work item counter
            Interlocked.Increment(ref _activeWorkStreams);

            // Replaces any earlier result, so a task that runs again starts fresh.
            workItem.Task.ExecutionResult = new TaskExecutionResult
            {
                Started = true,
                StartTime = System.DateTime.Now
            };

            try
            {
                //execute task
                workItem.Task.Execute();
                // Skipped when Execute throws, which leaves Completed false and lets the exception
                // propagate after the finally block.
                workItem.Task.ExecutionResult.CompletionDate = System.DateTime.Now;
                workItem.Task.ExecutionResult.Completed = true;
            }
            finally
            {
                //dispose token, also when the task throws, so the next task can run
                workItem.Token.Dispose();

                //decrement active work item counter
                Interlocked.Decrement(ref _activeWorkStreams);
            }
        }
    }
}
