/*
 * The contract shared by all background work: timing, threading, repeat and observer settings,
 * plus GetResult to produce a value and Stop to end the work.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace QuaviTro.ParallelNET
{
    public interface IBackgroundWork
    {
        TimeSpan Interval { get; set; }
        bool UseThreadPool { get; set; }
        bool StartImmediately { get; set; }
        TimeSpan StartDelay { get; set; }
        ApartmentState ThreadApartmentState { get; set; }
        int RepeatTimes { get; set; }
        List<Action<object>> Observers { get; set; }
        ExecutionMethod ObserverExecutionMethod { get; set; }

        object GetResult();
        void Stop(bool immediate);
    }
}
