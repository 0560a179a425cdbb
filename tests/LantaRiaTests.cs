/*
 * Tests the LantaRia video player thread, its work-item dispatcher and the disposal of the D3D
 * manager. DirectShowThreadTests installs QueueContext as the test thread's synchronization
 * context and builds a DirectShowThread whose callbacks queue presented surfaces and graph events
 * and record the timer and open state. Each test then opens a temporary file and watches the
 * results through those queues, through Next, which waits for a given graph event, and through
 * Sync, which waits for earlier worker items. AsyncDispatcherTests check results, exceptions and
 * where completion callbacks run.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using LantaRia;
using Xunit;

namespace Tests
{
    // Runs posted callbacks on the test's own thread when asked, as WPF's dispatcher would.
    class QueueContext : SynchronizationContext
    {
        /// <summary>
        /// A blocking collection lets RunNext wait for a callback that another thread posts later.
        /// </summary>
        public readonly BlockingCollection<Action> Posted = new BlockingCollection<Action>();

        public override void Post(SendOrPostCallback d, object state)
        {
            // Post only queues the callback; nothing runs until RunNext, so the test chooses when
            // and on which thread it runs.
            Posted.Add(() => d(state));
        }

        public void RunNext()
        {
            Action callback;
            // Fails the test after 5000 ms instead of hanging when nothing has been posted.
            Assert.True(Posted.TryTake(out callback, 5000));
            callback();
        }
    }

    public class DirectShowThreadTests : IDisposable
    {
        static readonly TimeSpan Wait = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Each entry holds the code and the two parameters passed to the graph event callback, in
        /// that order.
        /// </summary>
        readonly BlockingCollection<int[]> graphEvents = new BlockingCollection<int[]>();
        readonly BlockingCollection<IntPtr> presented = new BlockingCollection<IntPtr>();
        readonly QueueContext context = new QueueContext();
        readonly string file = Path.GetTempFileName();
        readonly DirectShowThread thread;
        /// <summary>
        /// Both stay null until the thread calls the matching callback, so a failed open can be
        /// told apart by opened still being null.
        /// </summary>
        bool? timerEnabled;
        (int Width, int Height, bool Software)? opened;

        public DirectShowThreadTests()
        {
            // Installed on the test thread before the player is built; the tests drain posted
            // callbacks from it with context.RunNext.
            SynchronizationContext.SetSynchronizationContext(context);
            thread = new DirectShowThread(presented.Add, (code, param1, param2) => graphEvents.Add(new[] { code, param1, param2 }),
                                          enabled => timerEnabled = enabled, (width, height, software) => opened = (width, height, software));
        }

        public void Dispose()
        {
            // The media is closed and the worker ended before the temporary file is deleted.
            thread.Close();
            thread.Shutdown();
            File.Delete(file);
        }

        void Open(string source)
        {
            // Waits up to five seconds for the open; EndOpen then returns normally or throws the
            // open's failure.
            var result = thread.BeginOpen(source, null, null, new Point(10, 20), false, H264QualityMode.Dynamic, false, true);
            Assert.True(result.AsyncWaitHandle.WaitOne(Wait));
            thread.EndOpen(result);
        }

        // Waits for the next graph event with the given code and returns its first parameter.
        int Next(GraphEventCode code)
        {
            int[] graphEvent;
            do
            {
                // Events with other codes are thrown away while waiting, so the loop returns the
                // first event with the asked code.
                Assert.True(graphEvents.TryTake(out graphEvent, Wait), "no " + code);
            }
            while (graphEvent[0] != (int)code);
            return graphEvent[1];
        }

        // Every work item queued before this one has run when it returns.
        void Sync()
        {
            // The value read does not matter; only the round trip through the worker does.
            var unused = thread.SpeedRatio;
        }

        // Reads the thread's private connector pointer, which reflection boxes without its value here.
        unsafe int ConnectorVolume()
        {
            // Making DirectShowThread the owner of the dynamic method lets its IL load the private
            // field directly and return it typed as IntPtr.
            var read = new DynamicMethod("connector", typeof(IntPtr), new[] { typeof(DirectShowThread) }, typeof(DirectShowThread));
            var il = read.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldfld, typeof(DirectShowThread).GetField("connector", BindingFlags.Instance | BindingFlags.NonPublic));
            il.Emit(OpCodes.Ret);
            var connector = (IntPtr)read.Invoke(null, new object[] { thread });
            return ((DShowConnector*)connector)->volume;
        }

        [Fact]
        public void OpenSucceedsInSoftware()
        {
            Open(file);

            Assert.Equal((320, 240, true), opened);
            Assert.True(timerEnabled);
            Assert.True(thread.IsUsingSoftwareRendering);
            Assert.Equal(VideoPlayerState.Stopped, thread.State);
            Assert.Equal(TimeSpan.FromSeconds(10), thread.Duration);
            Assert.Equal(file, thread.ConnectedSource);
        }

        [Fact]
        public void OpeningAMissingFileThrowsFromEndOpen()
        {
            var error = Assert.Throws<PriroRixException>(() => Open(file + ".missing"));

            // The failure keeps its HRESULT and its DirectShow category, the state stays Closed
            // and the opened callback is never called.
            Assert.Equal(0x80070002u, error.HR);
            Assert.Equal(PriroRixErrorCategory.DirectShow, error.Category);
            Assert.Equal(VideoPlayerState.Closed, thread.State);
            Assert.Null(opened);
        }

        [Fact]
        public void PlayPauseAndStopChangeTheState()
        {
            Open(file);

            thread.Play();
            // A StateChange event carries the new state as its first parameter, so it is compared
            // with the enum value.
            Assert.Equal((int)VideoPlayerState.Running, Next(GraphEventCode.StateChange));
            Assert.Equal(VideoPlayerState.Running, thread.State);
            thread.Pause();
            Assert.Equal((int)VideoPlayerState.Paused, Next(GraphEventCode.StateChange));
            thread.PosterFramePause();
            thread.Stop();
            Assert.Equal((int)VideoPlayerState.Stopped, Next(GraphEventCode.StateChange));
            Assert.Equal(VideoPlayerState.Stopped, thread.State);
        }

        [Fact]
        public void PlayingMovesThePositionToTheEnd()
        {
            Open(file);
            // The seek posts a callback to the context, which is run before Play; playing then
            // starts 0.2 seconds before the 10 second end.
            thread.Position = TimeSpan.FromSeconds(9.8);
            context.RunNext();

            thread.Play();

            Next(GraphEventCode.Complete);
            // Sync after Complete makes sure the worker's work for the end of play has run before
            // Position is read, which then equals the duration.
            Sync();
            Assert.Equal(TimeSpan.FromSeconds(10), thread.Position);
        }

        [Fact]
        public void AStepCompletesAndCopiesItsFrame()
        {
            Open(file);

            thread.Step(2);

            // The first parameter of StepComplete is 0 here.
            Assert.Equal(0, Next(GraphEventCode.StepComplete));
            Assert.True(thread.HasNewSoftwareFrame);
            // One 320 by 240 frame at 4 bytes a pixel needs 307200 bytes.
            IntPtr frame = Marshal.AllocHGlobal(320 * 240 * 4);
            try
            {
                thread.RetreiveBackBuffer(frame);
                // The offset 320 * 4 * 100 is the first byte of row 100 of the frame.
                Assert.Equal(2, Marshal.ReadByte(frame, 320 * 4 * 100));
                // Copying the frame out clears HasNewSoftwareFrame until a new one arrives.
                Assert.False(thread.HasNewSoftwareFrame);
            }
            finally
            {
                Marshal.FreeHGlobal(frame);
            }
        }

        [Fact]
        public void ASeekIsPendingUntilItCompletes()
        {
            Open(file);

            thread.Position = TimeSpan.FromSeconds(4);
            // While the seek is pending, Position reports the requested time.
            Assert.Equal(TimeSpan.FromSeconds(4), thread.Position);
            context.RunNext();
            thread.Play();
            Thread.Sleep(200);
            Sync();

            // After 200 ms of play, the position has moved past the 4 second seek point.
            Assert.True(thread.Position > TimeSpan.FromSeconds(4));
        }

        [Fact]
        public void SpeedRatioReachesTheConnector()
        {
            Open(file);

            thread.SpeedRatio = 2.0;

            Assert.Equal(2.0, thread.SpeedRatio);
        }

        [Fact]
        public void VolumeAndMuteReachTheConnector()
        {
            Open(file);

            // The setters queue work on the worker, so Sync is needed before the connector is
            // read.
            thread.Volume = 50;
            Sync();
            Assert.Equal(-2500, ConnectorVolume());
            thread.IsMuted = true;
            Sync();
            Assert.Equal(-10000, ConnectorVolume());
            thread.IsMuted = false;
            Sync();
            // Volume 50 becomes -2500 on the connector and muting gives -10000; unmuting restores
            // -2500, so muting does not lose the set volume.
            Assert.Equal(-2500, ConnectorVolume());
        }

        [Fact]
        public void CloseClearsTheFrameAndStopsTheTimer()
        {
            Open(file);

            thread.Close();
            Sync();

            Assert.Equal(VideoPlayerState.Closed, thread.State);
            // Close presents IntPtr.Zero to clear the shown frame; Take blocks until something is
            // presented.
            Assert.Equal(IntPtr.Zero, presented.Take());
            Assert.False(timerEnabled);
            Assert.Null(thread.ConnectedSource);
            // After closing, the source is null and SpeedRatio reads 0.
            Assert.Equal(0.0, thread.SpeedRatio);
        }
    }

    public class AsyncDispatcherTests : IDisposable
    {
        readonly AsyncDispatcher dispatcher = new AsyncDispatcher(() => { });

        public void Dispose()
        {
            dispatcher.Shutdown();
        }

        [Fact]
        public void DoWorkItemReturnsTheResult()
        {
            // DoWorkItem runs the delegate on the worker with the given argument and waits for its
            // result: 21 * 2 = 42.
            Assert.Equal(42, dispatcher.DoWorkItem(new Func<int, int>(x => x * 2), 21));
        }

        [Fact]
        public void EndWorkItemThrowsTheWorkItemsOwnException()
        {
            // The exception thrown on the worker comes back to the caller with its own type and
            // message, not wrapped.
            var error = Assert.Throws<InvalidOperationException>(() => dispatcher.DoWorkItem(new Action(() => { throw new InvalidOperationException("no graph"); })));

            Assert.Equal("no graph", error.Message);
        }

        [Fact]
        public void TheCallbackIsPostedToTheCallersContext()
        {
            var context = new QueueContext();
            // The context is set on the test thread before BeginWorkItem, so the completion
            // callback is posted there.
            SynchronizationContext.SetSynchronizationContext(context);
            IAsyncResult completed = null;

            var result = dispatcher.BeginWorkItem(new Func<string>(() => "done"), ar => completed = ar, "state");
            // The callback runs only here, on the test thread, with the same IAsyncResult that
            // BeginWorkItem returned.
            context.RunNext();

            Assert.Same(result, completed);
            Assert.Equal("state", completed.AsyncState);
            // EndWorkItem gives the result after the callback has run.
            Assert.Equal("done", dispatcher.EndWorkItem(completed));
        }

        [Fact]
        public void ACallbackFromAThreadWithoutAContextRunsAndTheWorkerGoesOn()
        {
            var called = new ManualResetEventSlim();
            // The calling thread has no synchronization context and ends before the test waits, so
            // the callback cannot rely on that thread.
            var caller = new Thread(() => dispatcher.BeginWorkItem(new Action(() => { }), ar => called.Set(), null));
            caller.Start();
            caller.Join();

            Assert.True(called.Wait(5000));
            // The worker still takes new items after running such a callback.
            Assert.Equal(42, dispatcher.DoWorkItem(new Func<int, int>(x => x * 2), 21));
        }
    }

    public class ManagedD3DManagerTests
    {
        class DisposedManager : ManagedD3DManager
        {
            /// <summary>
            /// Disposing in its own constructor lets the test see the state an explicit Dispose
            /// leaves behind.
            /// </summary>
            public DisposedManager()
            {
                Dispose(true);
            }
        }

        [Fact]
        public unsafe void AnExplicitDisposeReleasesTheNativeManager()
        {
            // Manager is a pointer, so it is compared with null, which means the native manager
            // was released.
            Assert.True(new DisposedManager().Manager == null);
        }
    }
}
