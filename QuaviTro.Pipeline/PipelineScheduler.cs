using System;
using System.Collections.Generic;

namespace QuaviTro.Pipeline
{
    /// <summary>
    /// Runs pushed actions off the caller's thread, at most as many at once as it has tokens. The
    /// task scheduler picks which waiting action runs next; with one token and the default
    /// first-come-first-served scheduler the actions run one at a time in the order pushed.
    /// </summary>
    public class PipelineScheduler
    {
        #region Fields

        private readonly List<IPipelineTask> _tasks = new List<IPipelineTask>();
        private readonly IPipelineTaskScheduler _taskScheduler;
        private readonly WorkPipeline _pipeline = new WorkPipeline();
        private readonly TokenProducer _tokenProducer;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a scheduler that runs at most <paramref name="size"/> actions at once, choosing
        /// the next with <paramref name="taskScheduler"/> (FcfsScheduler when none is given).
        /// </summary>
        public PipelineScheduler(int size, IPipelineTaskScheduler taskScheduler = null)
        {
            _taskScheduler = taskScheduler ?? new FcfsScheduler();

            // The producer fires the callback for each token it makes; the field is still null
            // then, which Dispatch takes as "nothing to do yet".
            _tokenProducer = new TokenProducer(size, Dispatch);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Queues the action and returns at once; it runs as soon as a token is free.
        /// </summary>
        public void Push(Action action)
        {
            lock (_tasks)
            {
                _tasks.Add(new PipelineTask(action));
            }

            Dispatch();
        }

        /// <summary>
        /// Starts waiting tasks while tokens are free. Called after a push and whenever a token is
        /// handed back. The task lock is never held while a token is taken or returned, because
        /// TokenProducer calls back here under its own lock.
        /// </summary>
        private void Dispatch()
        {
            var producer = _tokenProducer;
            if (producer == null)
                return;

            while (true)
            {
                lock (_tasks)
                {
                    if (_tasks.Count == 0)
                        return;
                }

                var token = producer.Token;
                if (token == null)
                    return;

                IPipelineTask task;
                lock (_tasks)
                {
                    task = _taskScheduler.Next(_tasks);
                    if (task != null)
                        _tasks.Remove(task);
                }

                if (task == null)
                {
                    // Another dispatch took the last task: hand the token back.
                    token.Dispose();
                    return;
                }

                _pipeline.Execute(new InternalPipelineTask(task, token));
            }
        }

        #endregion
    }
}
