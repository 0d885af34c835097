/*
 * Checks PipelineScheduler, whose constructor argument is the number of tokens. With one token,
 * pushed actions run one at a time in push order; with two, at most two run at once. An action
 * that throws still lets the next one run. Each test holds its first actions on an event and
 * watches what else starts.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using QuaviTro.Pipeline;
using Xunit;

namespace QuaviTro.WebBandit.Tests
{
    public class PipelineTests
    {
        public PipelineTests()
        {
            // Free pool threads, so that an action started without a token would get to run.
            int workers, ports;
            // A ready pool thread means any action released beyond the token limit would actually
            // start within the tests' one-second pauses and be noticed.
            ThreadPool.GetMinThreads(out workers, out ports);
            ThreadPool.SetMinThreads(Math.Max(workers, 8), ports);
        }

        [Fact]
        public void OneToken_RunsPushedActionsOneAtATimeInPushOrder()
        {
            var scheduler = new PipelineScheduler(1);
            var firstStarted = new ManualResetEvent(false);
            var release = new ManualResetEvent(false);
            var order = new ConcurrentQueue<int>();
            var done = new CountdownEvent(4);

            scheduler.Push(() => { firstStarted.Set(); release.WaitOne(5000); order.Enqueue(0); done.Signal(); });
            for (var i = 1; i < 4; i++)
            {
                var n = i;
                scheduler.Push(() => { order.Enqueue(n); done.Signal(); });
            }

            Assert.True(firstStarted.WaitOne(5000));
            // A second's grace: an action that was not waiting for the token would have enqueued
            // its number by now.
            Thread.Sleep(1000);
            Assert.Empty(order);

            release.Set();
            Assert.True(done.Wait(5000));
            Assert.Equal(new[] { 0, 1, 2, 3 }, order);
        }

        [Fact]
        public void TwoTokens_RunTwoActionsAtOnceButNeverMore()
        {
            var scheduler = new PipelineScheduler(2);
            var release = new ManualResetEvent(false);
            var done = new CountdownEvent(3);
            var started = 0;

            for (var i = 0; i < 3; i++)
                scheduler.Push(() => { Interlocked.Increment(ref started); release.WaitOne(5000); done.Signal(); });

            // Waits for two starts, then pauses to confirm the third stays queued while both
            // tokens are held.
            Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref started) == 2, 5000));
            Thread.Sleep(1000);
            Assert.Equal(2, Volatile.Read(ref started));

            release.Set();
            Assert.True(done.Wait(5000));
        }

        [Fact]
        public void OneToken_AnActionThatThrows_HandsTheTokenBackForTheNext()
        {
            var scheduler = new PipelineScheduler(1);
            var ran = new ManualResetEvent(false);

            scheduler.Push(() => { throw new InvalidOperationException("task failed"); });
            scheduler.Push(() => ran.Set());

            Assert.True(ran.WaitOne(5000));
        }
    }
}
