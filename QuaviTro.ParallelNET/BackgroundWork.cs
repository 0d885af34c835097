/*
 * Base class for background work: it holds scheduling, threading, repeat and observer settings as
 * plain properties, and leaves producing a result to subclasses through GetResult. Stop is an
 * optional hook.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace QuaviTro.ParallelNET
{
    public abstract class BackgroundWork : IBackgroundWork
    {
        protected BackgroundWork()
        {
            // Starts with an empty list so callers can add observers without a null check.
            Observers = new List<Action<object>>();
        }

        public TimeSpan Interval { get; set; }

        public bool UseThreadPool { get; set; }

        public bool StartImmediately { get; set; }
        public TimeSpan StartDelay { get; set; }

        public ApartmentState ThreadApartmentState { get; set; }

        public int RepeatTimes { get; set; }
        public List<Action<object>> Observers { get; set; }
        public ExecutionMethod ObserverExecutionMethod { get; set; }

        public abstract object GetResult();

        /// <summary>
        /// Does nothing by default. Subclasses that can be stopped override it.
        /// </summary>
        public virtual void Stop(bool immediate)
        {
        }
    }
}
