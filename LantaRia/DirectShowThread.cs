/*
 * Wraps a native DirectShow connector so that every operation on it runs on a single
 * AsyncDispatcher worker thread. Public commands box their arguments into an object array and
 * queue a private DirectShow* worker method through a delegate with a matching signature. Most
 * commands return at once; the SpeedRatio getter blocks on DoWorkItem, and opening follows the
 * BeginOpen/EndOpen pattern. Opening and closing swap the connector pointer and hand it to the
 * dispatcher, whose idle timeouts call DirectShowUpdateShadowPosition. State, duration, position,
 * volume and mute are kept in fields, so their getters answer without a round trip to the worker.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Diagnostics;
using System.Security;
using System.Security.Permissions;
using System.Threading;

using log4net;

namespace LantaRia
{
    // Class to manage DirectShow connector logic on a working thread
    internal partial class DirectShowThread
    {
        // Provide a standard debug level for this class to use
        static readonly ILog log = LogManager.GetLogger("LantaRia.DirectShowThread");

        // DirectShow asynchronous delegates
        delegate void DirectShowCloseDelegate(AsyncDispatcher dispatcher);
        /// <summary>
        /// Each delegate lists the same parameters, in the same order, as one worker method,
        /// because the dispatcher calls it with DynamicInvoke over the boxed argument array that
        /// the public caller builds.
        /// </summary>
        delegate void DirectShowSetMonitorFromPointDelegate(int x, int y);
        delegate TimeSpan DirectShowGetPositionDelegate();
        delegate void DirectShowSetPositionDelegate(TimeSpan position);
        delegate double DirectShowGetRateDelegate();
        delegate void DirectShowSetRateDelegate(double rate);
        delegate void DirectShowSetVolumeDelegate(int volume);
        delegate void DirectShowStepDelegate(uint frames);
        delegate void DirectShowOpenDelegate(int x, int y, String source, AsyncDispatcher dispatcher, bool mpeg4Deblocking, H264QualityMode h264QualityMode, bool forceSoftwareRendering, bool renderAudio);
        // Callback handler delegate (from unmanaged code)
        public delegate void GraphEventDelegate(int evCode, int param1, int param2);
        /// <summary>
        /// These are supplied by the owner through the constructor. DirectShowOpen and
        /// DirectShowClose call the timer, open and present callbacks on the dispatcher thread, and
        /// presentCallback is also handed to the native connector.
        /// </summary>
        public delegate void PresentImageDelegate(IntPtr frame);
        public delegate void SetAdapterTimerStateDelegate(bool isEnabled);
        public delegate void OpenSucceededDelegate(int width, int height, bool isUsingSoftware);

        /// <summary>
        /// This is the owner's handler. The native connector receives internalGraphEventCallback
        /// instead, which records state changes before forwarding the event here.
        /// </summary>
        GraphEventDelegate graphEventCallback;
        GraphEventDelegate internalGraphEventCallback;
        PresentImageDelegate presentCallback;
        SetAdapterTimerStateDelegate setAdapterTimerCallback;
        OpenSucceededDelegate openSucceededCallback;

        // Current state, should not be exposed unless needed
        string currentSource;
        /// <summary>
        /// The last requested volume on the 0–100 scale that the Volume setter maps from. It is
        /// kept while muted so that unmuting can restore it, and it is not clamped.
        /// </summary>
        int currentVolume;
        bool isMuted;
        bool hasAudio;
        /// <summary>
        /// Set through UseTelvonexDecoders and passed to the connector when a source is opened.
        /// </summary>
        bool useTelvonexDecoders;

        // Copy of internal positions to allow for feedback before callbacks has been received.
        volatile VideoPlayerState videoState;
        /// <summary>
        /// Filled from the connector on open and reset to zero on close.
        /// </summary>
        TimeSpan videoDuration;
        /// <summary>
        /// Refreshed on the worker by DirectShowUpdateShadowPosition each time the dispatcher's
        /// wait times out, and again before each work item runs while a connector is set.
        /// </summary>
        TimeSpan videoPosition;
        /// <summary>
        /// Holds the seek target requested through Position. It is non-null from the setter until
        /// PositionChangedCallback runs, and during that time the getter reports it instead of
        /// videoPosition.
        /// </summary>
        TimeSpan? pendingPosition;

        // Thread with the DirectShow graph
        AsyncDispatcher dshowDispatcher;

        /// <summary>
        /// Read from the connector on open; it decides which stepping call DirectShowStep makes.
        /// </summary>
        bool isUsingSoftwareRendering;

        /// <summary>
        /// The field is static, so one manager serves all instances. It is created lazily in
        /// DirectShowOpen while syncManager is locked.
        /// </summary>
        static ManagedD3DManager d3dManager;
        static object syncManager = new object();

        // Native DirectShow connector
        unsafe DShowConnector* connector;

        /// <summary>
        /// This is the target of internalGraphEventCallback, the delegate handed to the native
        /// connector. For StateChange events, param1 carries the new VideoPlayerState. That state
        /// is cached before the owner's callback sees the event, so State is already current inside
        /// that callback.
        /// </summary>
        void GraphEvent(int evCode, int param1, int param2)
        {
            log.InfoFormat("GraphEvent - evCode: {0}, param1: 0x{1}",
                        ((GraphEventCode)evCode).ToString(),
                        param1.ToString("X"));

            // Update internal state
            if ((GraphEventCode)evCode == GraphEventCode.StateChange)
            {
                videoState = (VideoPlayerState)param1;
            }

            // Invoke the graph event callback for the extender object
            graphEventCallback(evCode, param1, param2);
        }

        /// <summary>
        /// Like the other DirectShow* worker methods, this runs on the dispatcher thread and does
        /// nothing when no source is open.
        /// </summary>
        unsafe void DirectShowSetMonitorFromPoint(int x, int y)
        {
            if (connector != null)
            {
                connector->SetMonitorFromPoint(x, y);
            }
        }

        #region DirectShow utility worker methods

        unsafe void DirectShowPlay()
        {
            if (connector != null)
            {
                connector->Play();
            }
        }

        /// <summary>
        /// Detaches the dispatcher first, so its loop goes back to a plain 1 s wait instead of
        /// waiting on and polling this connector. It then turns the adapter timer off, closes the
        /// connector and hands the presenter IntPtr.Zero before Release. When nothing is open, it
        /// only logs.
        /// </summary>
        unsafe void DirectShowClose(AsyncDispatcher dispatcher)
        {
            if (connector != null)
            {
                // Set first so that State already reports Closed while teardown is still running.
                videoState = VideoPlayerState.Closed;
                dispatcher.SetDShowConnector(null);
                setAdapterTimerCallback(false);
                connector->Close();
                presentCallback(IntPtr.Zero);
                connector->Release();
                connector = null;
                currentSource = null;
                videoDuration = TimeSpan.Zero;
                videoPosition = TimeSpan.Zero;
                hasAudio = false;
                log.Info("DirectShowClose() - Done");
            }
            else
            {
                log.Debug("DirectShowClose() - Allready closed.");
            }
        }

        /// <summary>
        /// Any open source is closed first, so opening during playback replaces the old connector.
        /// On failure, the PriroRixException is stored on the work item; DynamicInvoke wraps it in
        /// a TargetInvocationException, so EndOpen, through EndWorkItem, rethrows the inner
        /// PriroRixException to the caller.
        /// </summary>
        unsafe void DirectShowOpen(int x, int y, String source, AsyncDispatcher dispatcher, bool mpeg4Deblocking, H264QualityMode h264QualityMode, bool forceSoftwareRendering, bool renderAudio)
        {
            DirectShowClose(dispatcher);

            // The lock stops the dispatcher threads of two instances from both creating the static
            // manager if they open at the same moment.
            lock (syncManager)
            {
                // One Direct3D manager is shared by every element in the process.
                if (d3dManager == null)
                {
                    d3dManager = new ManagedD3DManager();
                }
            }

            videoState = VideoPlayerState.Opening;
            DShowConnector* newConnector = DShowConnector.Create();
            int hr = newConnector->Open(source, internalGraphEventCallback, presentCallback, x, y, mpeg4Deblocking, h264QualityMode, useTelvonexDecoders, forceSoftwareRendering, renderAudio, d3dManager.Manager);
            // HRESULT failures are negative as an int. For example, 0 or 1 continues, while any
            // value with the top bit set lands here, leaving connector null from the earlier
            // close.
            if (hr < 0)
            {
                // The category is read before Release, because the pointer must not be used after
                // it is released.
                PriroRixErrorCategory category = newConnector->GetErrorCategory();
                newConnector->Release();
                videoState = VideoPlayerState.Closed;
                log.ErrorFormat("DirectShowOpen() - Failed to open {0}, HRESULT 0x{1}", source, hr.ToString("X"));
                throw new PriroRixException("Failed to open " + source, hr, category, null);
            }

            // The reverse of DirectShowClose: state first, then the dispatcher, the timer and the presenter.
            connector = newConnector;
            currentSource = source;
            // The connector's duration is taken as TimeSpan ticks of 100 ns each, so 50,000,000
            // gives 5 seconds.
            videoDuration = TimeSpan.FromTicks(connector->GetDuration());
            videoPosition = TimeSpan.Zero;
            hasAudio = connector->HasAudio() != 0;
            isUsingSoftwareRendering = connector->IsUsingSoftwareRendering() != 0;
            videoState = VideoPlayerState.Stopped;
            // From here on, the dispatcher loop waits on this connector's event and calls
            // DirectShowUpdateShadowPosition on each timeout.
            dispatcher.SetDShowConnector(connector);
            setAdapterTimerCallback(true);
            int width, height;
            connector->GetVideoSize(out width, out height);
            // Runs on the dispatcher thread after every cached field is filled, so the callback
            // can read Duration, HasAudio and IsUsingSoftwareRendering.
            openSucceededCallback(width, height, isUsingSoftwareRendering);
            log.Info("DirectShowOpen() - Done");
        }

        unsafe void DirectShowPause()
        {
            if (connector != null)
            {
                connector->Pause();
            }
        }

        unsafe void DirectShowPosterFramePause()
        {
            if (connector != null)
            {
                connector->PosterFramePause();
            }
        }

        unsafe void DirectShowStop()
        {
            if (connector != null)
            {
                connector->Stop();
            }
        }

        unsafe void DirectShowStep(uint frames)
        {
            if (connector != null)
            {
                if (isUsingSoftwareRendering)
                {
                    // Windowless rendering supports single frame forward only
                    connector->StepSoftwareForward(frames);
                }
                else
                {
                    connector->Step(frames);
                }
            }
        }

        /// <summary>
        /// Returns zero rather than failing when nothing is open.
        /// </summary>
        unsafe TimeSpan DirectShowGetPosition()
        {
            TimeSpan position;

            if (connector != null)
            {
                position = TimeSpan.FromTicks(connector->GetPosition());
            }
            else
            {
                position = TimeSpan.Zero;
            }
            return position;
        }

        unsafe void DirectShowSetPosition(TimeSpan position)
        {
            if (connector != null)
            {
                connector->SetPosition(position.Ticks);
            }
        }

        /// <summary>
        /// Yields 0.0 when there is no connector, whereas SpeedRatio returns 1.0 only when the
        /// dispatcher itself is gone.
        /// </summary>
        unsafe double DirectShowGetRate()
        {
            double rate;

            if (connector != null)
            {
                rate = connector->GetRate();
            }
            else
            {
                rate = 0.0;
            }
            return rate;
        }

        unsafe void DirectShowSetRate(double rate)
        {
            if (connector != null)
            {
                connector->SetRate(rate);
            }
        }

        unsafe void DirectShowSetVolume(int volume)
        {
            if (connector != null)
            {
                connector->SetVolume(volume);
            }
        }

        // Updates the playback progress, called on timer ticks from the asynchrounous dispatcher thread.
        unsafe void DirectShowUpdateShadowPosition()
        {
            if (connector != null)
            {
                videoPosition = TimeSpan.FromTicks(connector->GetPosition());
            }
        }

        // Callback for setting playback progress.
        void PositionChangedCallback(IAsyncResult ar)
        {
            // Posted to the setter's SynchronizationContext after the seek item has run. Copying
            // the target into videoPosition before clearing pendingPosition keeps Position from
            // jumping back to the pre-seek value until the next shadow update.
            if (pendingPosition.HasValue)
            {
                this.videoPosition = pendingPosition.Value;
            }
            pendingPosition = null;
        }
        #endregion

        // Create a DirectShowThread object with a new working thread for accessing the DirectShow graph
        public DirectShowThread(PresentImageDelegate presentImageCallback, GraphEventDelegate graphEventCallback, SetAdapterTimerStateDelegate setAdapterTimerCallback, OpenSucceededDelegate openSucceededCallback)
        {
            // Kept in a field so that the same delegate instance is passed to every Open and stays
            // referenced for as long as this object lives.
            internalGraphEventCallback = GraphEvent;

            this.presentCallback = presentImageCallback;
            this.graphEventCallback = graphEventCallback;
            this.setAdapterTimerCallback = setAdapterTimerCallback;
            this.openSucceededCallback = openSucceededCallback;

            // 50 on the 0–100 scale. No volume is sent to a connector until Volume or IsMuted is
            // set.
            currentVolume = 50;
            useTelvonexDecoders = false;
            videoState = VideoPlayerState.Closed;
            videoDuration = TimeSpan.Zero;

            // Constructing the dispatcher starts its STA background thread immediately, with
            // DirectShowUpdateShadowPosition as its position updater.
            dshowDispatcher = new AsyncDispatcher(DirectShowUpdateShadowPosition);
        }

        #region Asynchronous operational DirectShow worker thread

        /*
         * Normally the BeginOpen method should be used to open the control's media source instead of calling 
         * DirectShow Play method manually on this object.
         */
        public IAsyncResult BeginOpen(String source, AsyncCallback callback, Object userState, Point p, bool mpeg4Deblocking, H264QualityMode h264QualityMode, bool forceSoftwareRendering, bool renderAudio)
        {
            if (dshowDispatcher != null)
            {
                // Create a delegate instance bound to the internal dispatcher thread.
                DirectShowOpenDelegate work = new DirectShowOpenDelegate(DirectShowOpen);
                // The order must match DirectShowOpenDelegate because DynamicInvoke binds
                // arguments by position. The point is truncated toward zero, so X = 12.7 gives 12.
                object[] args = new object[] { (int)p.X, (int)p.Y, source, dshowDispatcher, mpeg4Deblocking, h264QualityMode, forceSoftwareRendering, renderAudio };
                return dshowDispatcher.BeginWorkItem(work, callback, userState, args);
            }
            else
            {
                // dshowDispatcher becomes null only in Shutdown, since the constructor always
                // creates it.
                throw new InvalidOperationException("AsyncDispatcher not instansiated, make sure control is loaded.");
            }
        }

        public void EndOpen(IAsyncResult ar)
        {
            if (dshowDispatcher != null)
            {
                // Rethrows any failure from DirectShowOpen; the result is discarded because the
                // worker method returns nothing.
                dshowDispatcher.EndWorkItem(ar);
            }
            else
            {
                throw new InvalidOperationException("AsyncDispatcher not instansiated, make sure control is loaded.");
            }
        }

        /*
         * Closes the control's media source asynchronously on the worker thread.
         */
        public void Close()
        {
            if (dshowDispatcher != null)
            {
                object[] args = new object[] { dshowDispatcher };
                // Queued without a callback, so nothing waits for completion and any exception
                // stays on the work item.
                dshowDispatcher.BeginWorkItem(new DirectShowCloseDelegate(DirectShowClose), null, null, args);
            }
        }
        #endregion

        // Current video source
        public string ConnectedSource
        {
            get { return currentSource; }
        }

        public bool UseTelvonexDecoders
        {
            get { return useTelvonexDecoders; }
            set { useTelvonexDecoders = value; }
        }

        public bool IsUsingSoftwareRendering
        {
            get { return isUsingSoftwareRendering; }
        }

        public unsafe bool HasNewSoftwareFrame
        {
            // A null connector or a null renderer both yield false; otherwise a nonzero
            // HasNewFrame result means true.
            get { return connector != null ? connector->GetRenderer() != null ? connector->GetRenderer()->HasNewFrame() != 0 : false : false; }
        }

        public unsafe void RetreiveBackBuffer(IntPtr destination)
        {
            // Nothing is written to destination when no source or renderer exists.
            if (connector != null)
            {
                BackBuffer* buffer = connector->GetRenderer();
                if (buffer != null)
                {
                    buffer->Retreive(destination.ToPointer());
                }
            }
        }

        // Current playback state
        public VideoPlayerState State
        {
            get { return videoState; }
        }

        // Current duration in ticks
        public TimeSpan Duration
        {
            get { return videoDuration; }
        }

        // Current playback position in ticks
        public TimeSpan Position
        {
            get
            {
                // Lag the position until it has been set, then start to return the cached live value again
                if (pendingPosition != null)
                {
                    return pendingPosition.Value;
                }
                else
                {
                    return videoPosition;
                }
            }
            set
            {
                // Without a dispatcher the assignment is ignored, and pendingPosition stays unset.
                if (dshowDispatcher != null)
                {
                    // Set a temporary value pending seek completion
                    pendingPosition = value;

                    // Start async seek, the cached position is updated in the position changed callback
                    object[] args = new object[] { value };
                    // The callback is posted to the caller's context only after the worker has
                    // finished DirectShowSetPosition.
                    dshowDispatcher.BeginWorkItem(new DirectShowSetPositionDelegate(DirectShowSetPosition), new AsyncCallback(PositionChangedCallback), null, args);
                }
            }
        }

        #region Synchronous worker thread communication, calls worker thread and waits until the work is completed.

        // Playback rate
        public double SpeedRatio
        {
            get
            {
                if (dshowDispatcher != null)
                {
                    // Blocks the calling thread until the worker runs DirectShowGetRate, then
                    // unboxes its double. The empty array matches the delegate's zero parameters.
                    return (double)dshowDispatcher.DoWorkItem(new DirectShowGetRateDelegate(DirectShowGetRate), new Object[] { });
                }
                else
                {
                    return 1.0;
                }
            }
            set
            {
                if (dshowDispatcher != null)
                {
                    object[] args = new object[] { value };
                    // This is fire-and-forget. Because work items run in queue order, reading
                    // SpeedRatio right after setting it still returns the new rate.
                    dshowDispatcher.BeginWorkItem(new DirectShowSetRateDelegate(DirectShowSetRate), null, null, args);
                }
            }
        }

        // Mute audio output
        public unsafe bool IsMuted
        {
            get { return isMuted; }
            set
            {
                // Stored first so that the Volume setter called below sees the cleared flag.
                isMuted = value;
                if (connector != null)
                {
                    if (isMuted)
                    {
                        if (dshowDispatcher != null)
                        {
                            // -10000 lies below the whole range that Volume produces, which spans
                            // -5000 for 0 up to 0 for 100.
                            object[] args = new object[] { -10000 };
                            dshowDispatcher.BeginWorkItem(new DirectShowSetVolumeDelegate(DirectShowSetVolume), null, null, args);
                        }
                    }
                    else
                    {
                        // Restore current volume
                        this.Volume = this.currentVolume;
                    }
                }
            }
        }

        // Playback volume
        public int Volume
        {
            get { return currentVolume; }
            set
            {
                // Stored even while muted, so the value is applied when IsMuted is cleared.
                currentVolume = value;
                // Only update if we are not muted
                if (!isMuted)
                {
                    // Maps 0–100 linearly onto -5000..0. For example, 50 gives (50 * -5000) / 100
                    // = -2500, 100 gives 0 and 0 gives -5000. Values outside the range pass
                    // through, so 120 gives 1000.
                    int logSample = (100 - value) * -5000 / 100;
                    if (dshowDispatcher != null)
                    {
                        object[] args = new object[] { logSample };
                        dshowDispatcher.BeginWorkItem(new DirectShowSetVolumeDelegate(DirectShowSetVolume), null, null, args);
                    }
                }
            }
        }

        public bool HasAudio
        {
            get { return hasAudio; }
        }

        // Play command
        public void Play()
        {
            if (dshowDispatcher != null)
            {
                // Queued without waiting; commands run on the worker strictly in the order they
                // were issued.
                dshowDispatcher.BeginWorkItem(new ThreadStart(DirectShowPlay), null, null);
            }
        }

        // Pause command
        public void Pause()
        {
            if (dshowDispatcher != null)
            {
                dshowDispatcher.BeginWorkItem(new ThreadStart(DirectShowPause), null, null);
            }
        }

        // Poster frame pause for trick play
        public void PosterFramePause()
        {
            if (dshowDispatcher != null)
            {
                dshowDispatcher.BeginWorkItem(new ThreadStart(DirectShowPosterFramePause), null, null);
            }
        }


        // Stop command
        public void Stop()
        {
            if (dshowDispatcher != null)
            {
                dshowDispatcher.BeginWorkItem(new ThreadStart(DirectShowStop), null, null);
            }
        }

        // Step forward frame command
        public void Step(uint frames)
        {
            if (dshowDispatcher != null)
            {
                object[] args = new object[] { frames };
                // The array holds the uint itself, so its boxed type matches the delegate's
                // parameter.
                dshowDispatcher.BeginWorkItem(new DirectShowStepDelegate(DirectShowStep), null, null, args);
            }
        }

        // Set topleft corner of display window to determine the active display drawing device
        public void SetMonitorFromPoint(Point p)
        {
            if (dshowDispatcher != null)
            {
                // The point is truncated to whole pixels, as in BeginOpen.
                object[] args = new object[] { (int)p.X, (int)p.Y };
                dshowDispatcher.BeginWorkItem(new DirectShowSetMonitorFromPointDelegate(DirectShowSetMonitorFromPoint), null, null, args);
            }
        }
        #endregion

        /// <summary>
        /// Queues the dispatcher's quit item. Items already queued, and any added while the worker
        /// drains its queue, still run. Clearing the field turns later commands into no-ops and
        /// makes BeginOpen and EndOpen throw.
        /// </summary>
        public void Shutdown()
        {
            if (dshowDispatcher != null)
            {
                dshowDispatcher.Shutdown();
                dshowDispatcher = null;
            }
        }
    }
}
