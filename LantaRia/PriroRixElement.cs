using System;
using System.Reflection;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Media;
using log4net;
using System.ComponentModel;
using System.Threading;


namespace LantaRia
{
	/// <summary>
	/// Defines the states that the player can have.
	/// </summary>
	public enum VideoPlayerState
	{
		/// <summary>
		/// The player is stopped.
		/// </summary>
		Stopped = 0,
		/// <summary>
		/// The player is paused.
		/// </summary>
		Paused = 1,
		/// <summary>
		/// The player is playing.
		/// </summary>
		Running = 2,
		/// <summary>
		/// The player is opening.
		/// </summary>
		Opening = 253,
		/// <summary>
		/// The player is closed.
		/// </summary>
		Closed = 254,
		/// <summary>
		/// The player is in an intermediate state.
		/// </summary>
		Intermediate = 255
	}
	
	/// <summary>
	/// Defines the DirectShow events that the player can raise. For more information, see the DirectShow SDK.
	/// </summary>
	public enum GraphEventCode
	{
		/// <summary>
		/// A frame step has completed.
		/// </summary>
		StepComplete = 0x24,
		/// <summary>
		/// The player state has changed.
		/// </summary>
		StateChange = 0x32,
		/// <summary>
		/// A new segment has started.
		/// </summary>
		SegmentStarted = 0x1D,
		/// <summary>
		/// DirectShow has switched between render and skip frames.
		/// </summary>
		QualityChange = 0x0B,
		/// <summary>
		/// The player is paused.
		/// </summary>
		Paused = 0x0E,
		/// <summary>
		/// DirectShow is opening the video file or stream.
		/// </summary>
		OpeningFile = 0x10,
		/// <summary>
		/// The length of the media has changed.
		/// </summary>
		LengthChanged = 0x1E,
		/// <summary>
		/// A segment end notification is useful when the start position and end position are defined.  It notifies when segment playback has completed.
		/// </summary>
		EndOfSegment = 0x1C,
		/// <summary>
		/// The player has finished playback.
		/// </summary>
		Complete = 0x01,
		/// <summary>
		/// DirectShow is buffering data.
		/// </summary>
		BufferingData = 0x11,
		/// <summary>
		/// A sound card runs out of buffers.
		/// </summary>
		SndDevOutError = 0x201,
		/// <summary>
		/// The user has stopped playback.
		/// </summary>
		UserAbort = 0x02,
		/// <summary>
		/// A filter cannot communicate with the Event notification interface.
		/// </summary>
		EventHandlingFailed = 0x8000,
		/// <summary>
		/// The video mixing renderer could not reconnect.
		/// </summary>
		VmrReconnectionFailed = 0x55,
		/// <summary>
		/// DirectShow has stopped playback of a video after a streaming error.
		/// </summary>
		StreamErrorStopped = 0x06,
		/// <summary>
		/// DirectShow has encountered a streaming error but playback continues.
		/// </summary>
		StreamErrorStillPlaying = 0x07,
		/// <summary>
		/// A component has signaled an error that has stopped the player.
		/// </summary>
		ErrorAbort = 0x03,
		/// <summary>
		/// A component has signaled an error.
		/// </summary>
		ErrorStillPlaying = 0x08
	}
	
	/// <summary>
	/// Defines quality modes for H.264 video.
	/// </summary>
	public enum H264QualityMode
	{
		/// <summary>
		/// Last resort frame dropping, might happen when system or network load are high.
		/// </summary>
		AllowFrameDropping = 0x100,
		/// <summary>
		/// Deblocking filter is always disabled.
		/// </summary>
		Low = 0,
		/// <summary>
		/// Switches between low, normal and autonomous quality mode based on system load. 
		/// </summary>
		Dynamic = 0x10,
		/// <summary>
		/// Deblocking filter is always enabled.
		/// </summary>
		High = 9
	}
	
	/// <summary>
	/// Defines how the error values should be interpreted.
	/// </summary>
	public enum PriroRixErrorCategory
	{
		/// <summary>
		/// The error code is undefined.
		/// </summary>
		Undefined = 0,
		/// <summary>
		/// The error code is defined by the custom source filter used to generate the status.
		/// </summary>
		SourceFilter = 1,
		/// <summary>
		/// The error code is defined by Microsoft DirectX.
		/// </summary>
		DirectX = 3,
		/// <summary>
		/// The error code is defined by Microsoft Video Mixing Renderer.
		/// </summary>
		VMR = 2,
		/// <summary>
		/// The error code is defined by Microsoft DirectShow.
		/// </summary>
		DirectShow = 4,
		/// <summary>
		/// The error code is defined by the video element.
		/// </summary>
		AVE = 5
	}
	
	/// <summary>
	/// The extended HResult values to be used with PriroRixErrorCategory.AVE.
	/// </summary>
	public enum PriroRixErrorHResults
	{
		/// <summary>
		/// The AVE error code is undefined.
		/// </summary>
		Undefined = 0,
		/// <summary>
		/// The error indicates that playback is running in software rendering mode due to problems with hardware rendering.
		/// </summary>
		SoftwareRendering = 1
	}
	
	/// <summary>The PriroRixElement class.</summary>
	public class PriroRixElement : Image
	{
		#region GraphErrorHandler Delegate

		/// <summary>
		/// A method that handles a GraphError event.
		/// </summary>
		public delegate void GraphErrorHandler(object sender, GraphErrorArgs args);

		/// <summary>
		/// Occurs when an error code is reported from DirectShow. Please take a look at msdn for code documentation.
		/// </summary>
		public event GraphErrorHandler GraphError;
		#endregion
		#region GraphStateChangedHandler Delegate

		/// <summary>
		/// A method that handles a StateChanged event.
		/// </summary>
		public delegate void GraphStateChangedHandler(object sender, GraphStateChangedEventArgs args);

		/// <summary>Occurs when the video player is transitioning from one state to another.</summary>
		/// <example>The video player is transitioning from running to stopped.</example>
		public event GraphStateChangedHandler StateChanged;
		#endregion
		#region GraphStepCompletedHandler Delegate

		/// <summary>
		/// A method that handles a StepCompleted event.
		/// </summary>
		public delegate void GraphStepCompletedHandler(object sender, GraphStepCompletedEventArgs args);

		/// <summary>Occur when the player has taken a step forward in video playback.</summary>
		public event GraphStepCompletedHandler StepCompleted;
		#endregion
		#region ProcessingCompletedHandler Delegate

		/// <summary>Occurs when the video player has played to the end of the media.</summary>
		public event EventHandler MediaEnded;
		#endregion
		#region QualityChangedHandler Delegate

		/// <summary>Occurs when the video quality in an H.264 video stream has changed.</summary>
		public event EventHandler QualityChanged;
		#endregion

		// Logging
		private static readonly ILog log;

		private D3DImage d3dImage;

		private DirectShowThread directShowHandler;

		private DirectShowThread.GraphEventDelegate graphEventCallback;

		private DirectShowThread.PresentImageDelegate presentCallback;

		private DirectShowThread.SetAdapterTimerStateDelegate adapterTimerCallback;

		private DirectShowThread.OpenSucceededDelegate openSucceededCallback;

		private bool mpeg4Deblocking;

		private H264QualityMode h264QualityMode;

		private static int tier;

		private IntPtr presentSurfacePtr;

		private TimeSpan lastRenderImage;

		private DispatcherTimer adapterTimer;

		private EventHandler renderHardwareHandler;

		private int exceptionCounter;

		private bool forceSoftwareRendering;

		private EventHandler renderSoftwareHandler;

		private WriteableBitmap softwareFrameBuffer;

		private Int32Rect softwareDirtyRegion;

		private bool useTelvonexDecoders;

		private int currentVolume;

		private bool isMuted;

		private bool renderAudio;

		/// <summary>Initializes static members of the <see cref="LantaRia.PriroRixElement"/> class.</summary>
		static PriroRixElement()
		{
			PriroRixElement.log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
			// RenderCapability.Tier keeps the rendering tier in its high word, so shifting by 16
			// gives 0, 1 or 2. Tier 0 means WPF has no hardware acceleration, and BeginOpen then
			// chooses software rendering.
			PriroRixElement.tier = RenderCapability.Tier >> 16;
			// The tier can change while the process runs, for example when the display settings
			// change. The handler is static because the tier applies to the whole process, not to
			// one element.
			RenderCapability.TierChanged += new EventHandler(PriroRixElement.TierChangedHandler);
		}

		/// <summary>Initializes a new instance of the <see cref="LantaRia.PriroRixElement"/> class.</summary>
		public PriroRixElement()
		{
			this.mpeg4Deblocking = false;
			this.h264QualityMode = H264QualityMode.Dynamic;
			this.renderAudio = true;

			this.d3dImage = new D3DImage();
			base.Source = this.d3dImage;

			// In the designer no DirectShow thread, timer or rendering hook is created. The
			// element then only shows the empty D3DImage.
			if (!DesignerProperties.GetIsInDesignMode(this))
			{
				// The delegates are stored in fields so the same instances can be passed to the
				// DirectShow thread and reused by Invoke and BeginInvoke to marshal back to the UI
				// thread.
				this.presentCallback = new DirectShowThread.PresentImageDelegate(this.PresentImage);
				this.graphEventCallback = new DirectShowThread.GraphEventDelegate(this.GraphEvent);
				this.adapterTimerCallback = new DirectShowThread.SetAdapterTimerStateDelegate(this.SetAdapterTimerState);
				this.openSucceededCallback = new DirectShowThread.OpenSucceededDelegate(this.OpenSucceeded);

				this.renderHardwareHandler = new EventHandler(this.RenderHardwareImage);
				this.renderSoftwareHandler = new EventHandler(this.RenderSoftwareImage);

				this.adapterTimer = new DispatcherTimer();
				this.adapterTimer.Tick += new EventHandler(this.AdapterTimerUpdate);
				this.adapterTimer.Interval = TimeSpan.FromMilliseconds(500);

				this.Loaded += new RoutedEventHandler(this.HandleLoaded);
				this.Unloaded += new RoutedEventHandler(this.HandleUnloaded);

				// The handler is created here as well as in HandleLoaded, so BeginOpen works
				// before Loaded fires. CreateDirectShowHandler does nothing if a handler already
				// exists.
				this.CreateDirectShowHandler();
			}
		}

		private void GraphEvent(int evCode, int param1, int param2)
		{
			try
			{
				if (!this.Dispatcher.CheckAccess())
				{
					// DirectShow events arrive on another thread. They are queued to the UI thread
					// without waiting, so that thread never blocks on the dispatcher.
					this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, this.graphEventCallback, evCode, param1, param2);
					return;
				}

				// Codes that have no case below are ignored.
				GraphEventCode eventCode = (GraphEventCode)evCode;

				switch (eventCode)
				{
					case GraphEventCode.StateChange:
						// For this event param1 holds the new state as a VideoPlayerState value.
						this.RaiseStateChanged(new GraphStateChangedEventArgs((VideoPlayerState)param1));
						break;
					case GraphEventCode.Complete:
						this.RaiseMediaEnded(EventArgs.Empty);
						break;
					case GraphEventCode.QualityChange:
						this.RaiseQualityChanged(EventArgs.Empty);
						break;
					case GraphEventCode.StepComplete:
						// The step result is reported as a bool and is true when param1 is not
						// zero.
						this.RaiseStepCompleted(new GraphStepCompletedEventArgs(param1 != 0));
						break;
					case GraphEventCode.ErrorAbort:
					case GraphEventCode.StreamErrorStopped:
					case GraphEventCode.StreamErrorStillPlaying:
					case GraphEventCode.ErrorStillPlaying:
					case GraphEventCode.VmrReconnectionFailed:
						this.RaiseGraphError(new GraphErrorArgs(eventCode, param1));
						break;
					case GraphEventCode.UserAbort:
					case GraphEventCode.SndDevOutError:
					case GraphEventCode.EventHandlingFailed:
						// These codes carry no useful parameter, so 0 is passed in its place.
						this.RaiseGraphError(new GraphErrorArgs(eventCode, 0));
						break;
				}
			}
			catch (Exception exception)
			{
				log.ErrorFormat("Graph event handling exception: {0}", exception);
			}
		}

		private void RaiseStateChanged(GraphStateChangedEventArgs args)
		{
			// Copying the event to a local first means a handler removed on another thread between
			// the check and the call cannot cause a null call.
			GraphStateChangedHandler handler = this.StateChanged;
			if (handler != null)
				handler(this, args);
		}

		private void RaiseMediaEnded(EventArgs args)
		{
			EventHandler handler = this.MediaEnded;
			if (handler != null)
				handler(this, args);
		}

		private void RaiseGraphError(GraphErrorArgs args)
		{
			GraphErrorHandler handler = this.GraphError;
			if (handler != null)
				handler(this, args);
		}

		private void RaiseQualityChanged(EventArgs args)
		{
			EventHandler handler = this.QualityChanged;
			if (handler != null)
				handler(this, args);
		}

		private void RaiseStepCompleted(GraphStepCompletedEventArgs args)
		{
			GraphStepCompletedHandler handler = this.StepCompleted;
			if (handler != null)
				handler(this, args);
		}

		private void PresentImage(IntPtr frame)
		{
			// Runs on the DirectShow thread. Only the newest surface is kept, so a frame that
			// arrives before the next render pass replaces the one still waiting and is never
			// shown.
			Interlocked.Exchange(ref this.presentSurfacePtr, frame);
		}

		private void RenderHardwareImage(object sender, EventArgs e)
		{
			RenderingEventArgs renderingArgs = (RenderingEventArgs)e;

			// While the front buffer is lost, for example after a device loss or a locked session,
			// SetBackBuffer must not be called. The pending surface stays in presentSurfacePtr
			// until the buffer returns.
			if (!this.d3dImage.IsFrontBufferAvailable)
				return;

			// CompositionTarget.Rendering can fire more than once for the same RenderingTime.
			// Updating the image only once per time avoids doing the same work twice in one frame.
			if (this.lastRenderImage == renderingArgs.RenderingTime)
				return;

			// Taking the pointer and writing 0 in one atomic step means each surface is handed to
			// the D3DImage at most once. It also means a frame presented during this pass waits
			// for the next one.
			IntPtr surface = Interlocked.Exchange(ref this.presentSurfacePtr, IntPtr.Zero);
			if (surface != IntPtr.Zero)
			{
				this.d3dImage.Lock();
				try
				{
					this.d3dImage.SetBackBuffer(D3DResourceType.IDirect3DSurface9, surface);
					this.d3dImage.AddDirtyRect(new Int32Rect(0, 0, this.d3dImage.PixelWidth, this.d3dImage.PixelHeight));
					// A successful update resets the counter, so the next run of failures is
					// logged again.
					this.exceptionCounter = 0;
				}
				catch (Exception exception)
				{
					// Logs at most five exceptions and then one final notice, which moves the
					// counter to 6. After that nothing is logged until a success resets it, which
					// keeps a per-frame failure from flooding the log.
					if (this.exceptionCounter < 5)
					{
						log.WarnFormat("D3DImage update exception: {0}", exception);
						this.exceptionCounter++;
					}
					if (this.exceptionCounter == 5)
					{
						log.Warn("D3DImage update exception: Not logging any more exceptions until successfull.");
						this.exceptionCounter++;
					}
				}
				finally
				{
					// The D3DImage must be unlocked on every path, or WPF can no longer composite
					// it.
					this.d3dImage.Unlock();
				}
			}

			this.lastRenderImage = renderingArgs.RenderingTime;
		}

		private void RenderSoftwareImage(object sender, EventArgs e)
		{
			RenderingEventArgs renderingArgs = (RenderingEventArgs)e;

			if (this.directShowHandler == null)
				return;

			if (this.lastRenderImage == renderingArgs.RenderingTime)
				return;

			// In software mode the DirectShow thread fills a separate buffer, and this method
			// copies it into the WriteableBitmap only when a new frame exists.
			if (this.directShowHandler.HasNewSoftwareFrame)
			{
				// The copy writes straight into BackBuffer, which is valid only between Lock and
				// Unlock.
				this.softwareFrameBuffer.Lock();
				this.directShowHandler.RetreiveBackBuffer(this.softwareFrameBuffer.BackBuffer);
				// The dirty region covers the whole frame size set in OpenSucceeded, so every copy
				// redraws the full bitmap.
				this.softwareFrameBuffer.AddDirtyRect(this.softwareDirtyRegion);
				this.softwareFrameBuffer.Unlock();
			}

			this.lastRenderImage = renderingArgs.RenderingTime;
		}

		private void AdapterTimerUpdate(object sender, EventArgs args)
		{
			try
			{
				// PointToScreen throws InvalidOperationException when the element is not connected
				// to a presentation source. The catch below skips that tick rather than stopping
				// the timer.
				Point origin = this.PointToScreen(new Point(0, 0));
				// Passes the screen position on every 500 ms tick so the DirectShow side can
				// follow the element when it moves to a monitor on another adapter.
				if (this.directShowHandler != null)
					this.directShowHandler.SetMonitorFromPoint(origin);
			}
			catch (InvalidOperationException)
			{
			}
		}

		private void HandleLoaded(object sender, RoutedEventArgs args)
		{
			log.Info("Control Loaded");
			this.CreateDirectShowHandler();
		}

		private void HandleUnloaded(object sender, RoutedEventArgs args)
		{
			log.Info("Unloading control");
			this.RemoveRenderingHook();

			// The back buffer is released before Close and Shutdown, so WPF holds no surface of a
			// device that is about to be torn down.
			this.d3dImage.Lock();
			this.d3dImage.SetBackBuffer(D3DResourceType.IDirect3DSurface9, IntPtr.Zero);
			this.d3dImage.Unlock();

			log.Info("Unloading - Closing current video, if any.");
			this.Close();

			// After this the element has no handler, and the next Loaded creates a new one, for
			// example when the element is moved in the tree.
			this.directShowHandler.Shutdown();
			this.directShowHandler = null;
		}

		private void AddRenderingHook()
		{
			if (this.directShowHandler != null)
			{
				// Only one of the two Rendering handlers is attached, chosen by the mode the
				// current media was opened in.
				if (this.directShowHandler.IsUsingSoftwareRendering)
				{
					CompositionTarget.Rendering += this.renderSoftwareHandler;
				}
				else
				{
					this.exceptionCounter = 0;
					CompositionTarget.Rendering += this.renderHardwareHandler;
				}
			}
			else
			{
				log.Info("AddRenderingHook - No Rendering hook added.");
			}
		}

		private void RemoveRenderingHook()
		{
			// Removing a handler that was never added has no effect, so both are removed without
			// checking which mode was active.
			CompositionTarget.Rendering -= this.renderSoftwareHandler;
			CompositionTarget.Rendering -= this.renderHardwareHandler;
		}

		private void SetAdapterTimerState(bool isEnabled)
		{
			// Invoke is synchronous, so the DirectShow thread waits until the timer state has
			// changed on the UI thread.
			if (!this.CheckAccess())
				this.Dispatcher.Invoke(DispatcherPriority.Render, this.adapterTimerCallback, isEnabled);
			else
				this.adapterTimer.IsEnabled = isEnabled;
		}

		private void CreateDirectShowHandler()
		{
			if (this.directShowHandler != null)
				return;

			this.directShowHandler = new DirectShowThread(this.presentCallback, this.graphEventCallback, this.adapterTimerCallback, this.openSucceededCallback);
			// Settings made while no handler existed are stored in fields and applied here, so
			// they also reach a handler created again after Unloaded.
			this.directShowHandler.UseTelvonexDecoders = this.useTelvonexDecoders;
			this.directShowHandler.IsMuted = this.isMuted;
			this.directShowHandler.Volume = this.currentVolume;
		}

		private void OpenSucceeded(int width, int height, bool isUsingSoftware)
		{
			if (!this.CheckAccess())
			{
				// The synchronous Invoke makes the DirectShow thread wait until the bitmap and the
				// rendering hook are ready, before frames are delivered.
				this.Dispatcher.Invoke(DispatcherPriority.Render, this.openSucceededCallback, width, height, isUsingSoftware);
				return;
			}

			if (isUsingSoftware)
			{
				log.Info("OpenSucceeded - Setting software bitmap source.");
				// Bgr32 at 96 DPI, so a 640x480 frame uses 640*480*4 = 1,228,800 bytes and is laid
				// out at 640x480 device-independent units.
				this.softwareFrameBuffer = new WriteableBitmap(width, height, 96, 96, PixelFormats.Bgr32, null);
				this.softwareDirtyRegion = new Int32Rect(0, 0, width, height);
				base.Source = this.softwareFrameBuffer;
			}
			else
			{
				log.Info("OpenSucceeded - Setting hardware bitmap source.");
				base.Source = this.d3dImage;
			}

			// Removing the hook before adding it keeps a handler from being attached twice when
			// media is opened again.
			this.RemoveRenderingHook();
			this.AddRenderingHook();
		}

		/// <summary>Begins the opening process of the stream or file, and returns the <see cref="System.IAsyncResult"/> to use when later completing the operation.</summary>
		/// <param name="source">the source</param>
		/// <param name="userState">Send data here</param>
		/// <param name="callback">Method to be called when its done</param>
		/// <returns>A tracking object</returns>
		public IAsyncResult BeginOpen(string source, AsyncCallback callback, object userState)
		{
			// No frames are rendered until OpenSucceeded attaches the hook for the new media.
			this.RemoveRenderingHook();

			if (this.directShowHandler != null)
			{
				// PointToScreen throws if the element is not connected to a presentation source,
				// so BeginOpen needs an element that is shown on screen.
				Point origin = this.PointToScreen(new Point(0, 0));

				// Hardware rendering is used only when WPF reports tier 1 or higher and software
				// rendering is not forced. The decision is made at each open, so changing
				// ForceSoftwareRendering affects only later opens.
				bool usingSoftware = PriroRixElement.tier == 0 || this.forceSoftwareRendering;

				return this.directShowHandler.BeginOpen(source, 
														callback, 
														userState, 
														origin, 
														this.mpeg4Deblocking, 
														this.h264QualityMode, 
														usingSoftware, 
														this.renderAudio);
			}
			else
			{
				throw new InvalidOperationException("AsyncDispatcher not instansiated, make sure control is loaded.");
			}
		}

		/// <summary>The EndOpen method.</summary>
		/// <param name="ar">The ar.</param>
		public void EndOpen(IAsyncResult ar)
		{
			if (this.directShowHandler != null)
				this.directShowHandler.EndOpen(ar);
			else
				throw new InvalidOperationException("AsyncDispatcher not instansiated, make sure control is loaded.");
		}

		/// <summary>Closes the media. </summary>
		public void Close()
		{
			this.RemoveRenderingHook();

			if (this.directShowHandler != null)
				this.directShowHandler.Close();
		}

		/// <summary>Gets value of naturalwidth</summary>
		/// <returns>integer</returns>
		public int NaturalWidth
		{
			get
			{
				// The size follows whichever source is active, because OpenSucceeded swaps between
				// the D3DImage and the WriteableBitmap. It is 0 before any software frame buffer
				// exists.
				if (base.Source == this.d3dImage)
				{
					return this.d3dImage.PixelWidth;
				}
				else
				{
					if (this.softwareFrameBuffer != null)
						return (int)this.softwareFrameBuffer.Width;
					else
						return 0;
				}
			}
		}

		/// <summary>Gets value of naturalheight</summary>
		/// <returns>integer</returns>
		public int NaturalHeight
		{
			get
			{
				if (base.Source == this.d3dImage)
				{
					return this.d3dImage.PixelHeight;
				}
				else
				{
					if (this.softwareFrameBuffer != null)
						return (int)this.softwareFrameBuffer.Height;
					else
						return 0;
				}
			}
		}

		/// <summary>Gets value of HasVideo</summary>
		/// <returns>boolean</returns>
		public bool HasVideo
		{
			get
			{
				// This is true whenever a DirectShow handler exists, even when no media is open.
				if (this.directShowHandler != null)
					return true;
				else
					return false;
			}
		}

		/// <summary>Gets value of HasAudio</summary>
		/// <returns>boolean</returns>
		public bool HasAudio
		{
			get
			{
				if (this.directShowHandler != null)
					return this.directShowHandler.HasAudio;
				else
					return false;
			}
		}

		/// <summary>
		/// Gets or sets the source.
		/// </summary>
		/// <value>The source.</value>
		/// <exception cref="InvalidOperationException">The source property should not be used, use ConnectedSource instead.</exception>
		public new ImageSource Source
		{
			get
			{
				// The base Source is managed internally, so both reading and writing through this
				// property throw.
				throw new InvalidOperationException("The source property should not be used, use ConnectedSource instead.");
			}
			set
			{
				throw new InvalidOperationException("The source property should not be used, use ConnectedSource instead.");
			}
		}

		/// <summary>
		/// Gets the connected source
		/// </summary>
		/// <value>The connected source.</value>
		public string ConnectedSource
		{
			get
			{
				if (this.directShowHandler != null)
					return this.directShowHandler.ConnectedSource;
				else
					return null;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the vendor decoders are used.
		/// </summary>
		/// <value><c>true</c> if the vendor decoders are used; otherwise, <c>false</c>.</value>
		public bool UseTelvonexDecoders
		{
			get
			{
				return this.useTelvonexDecoders;
			}
			set
			{
				this.useTelvonexDecoders = value;
				if (this.directShowHandler != null)
					this.directShowHandler.UseTelvonexDecoders = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [render audio].
		/// </summary>
		/// <value><c>true</c> if [render audio]; otherwise, <c>false</c>.</value>
		public bool RenderAudio
		{
			get
			{
				return this.renderAudio;
			}
			set
			{
				this.renderAudio = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether software rendering should be forced.
		/// </summary>
		/// <value><c>true</c> if software rendering should be forced; otherwise, <c>false</c>.</value>
		public bool ForceSoftwareRendering
		{
			get
			{
				return this.forceSoftwareRendering;
			}
			set
			{
				this.forceSoftwareRendering = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is using software rendering.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is using software rendering; otherwise, <c>false</c>.
		/// </value>
		public bool IsUsingSoftwareRendering
		{
			get
			{
				if (this.directShowHandler != null)
					return this.directShowHandler.IsUsingSoftwareRendering;
				else
					return false;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether mpeg4 deblocking is enabled.
		/// </summary>
		/// <value><c>true</c> if mpeg4 deblocking is enabled; otherwise, <c>false</c>.</value>
		public bool TelvonexMpeg4Deblocking
		{
			get
			{
				return this.mpeg4Deblocking;
			}
			set
			{
				this.mpeg4Deblocking = value;
			}
		}

		/// <summary>
		/// Gets or sets the H.264 quality mode.
		/// </summary>
		/// <value>The H.264 quality mode.</value>
		public H264QualityMode TelvonexH264QualityMode
		{
			get
			{
				return this.h264QualityMode;
			}
			set
			{
				this.h264QualityMode = value;
			}
		}

		/// <summary>Gets value of state</summary>
		/// <returns>The player state.</returns>
		public VideoPlayerState State
		{
			get
			{
				if (this.directShowHandler != null)
					return this.directShowHandler.State;
				else
					return VideoPlayerState.Stopped;
			}
		}

		/// <summary>Gets value of duration</summary>
		/// <returns>The duration.</returns>
		public TimeSpan Duration
		{
			get
			{
				if (this.directShowHandler != null)
					return this.directShowHandler.Duration;
				else
					return TimeSpan.Zero;
			}
		}

		/// <summary>
		/// Gets or sets the position.
		/// </summary>
		/// <value>The position.</value>
		public TimeSpan Position
		{
			get
			{
				if (this.directShowHandler != null)
					return this.directShowHandler.Position;
				else
					return TimeSpan.Zero;
			}
			set
			{
				if (this.directShowHandler != null)
				{
					// Without a handler, the new position is dropped.
					this.directShowHandler.Position = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the speed ratio.
		/// </summary>
		/// <value>The speed ratio.</value>
		public double SpeedRatio
		{
			get
			{
				if (this.directShowHandler != null)
					return this.directShowHandler.SpeedRatio;
				else
					return 1;
			}
			set
			{
				if (this.directShowHandler != null)
				{
					this.directShowHandler.SpeedRatio = value;
				}
			}
		}

		/// <summary>Gets or sets a value indicating whether this instance is muted.</summary>
		/// <value><c>true</c> if this instance is muted; otherwise, <c>false</c>.</value>
		public bool IsMuted
		{
			get
			{
				// Without a handler, the stored value is returned. It is applied when a handler is
				// created.
				if (this.directShowHandler != null)
					return this.directShowHandler.IsMuted;
				else
					return this.isMuted;
			}
			set
			{
				this.isMuted = value;
				if (this.directShowHandler != null)
					this.directShowHandler.IsMuted = value;
			}
		}

		/// <summary>Gets or sets the volume.</summary>
		/// <value>The volume.</value>
		public int Volume
		{
			get
			{
				// Without a handler, the stored volume is returned. It is applied when a handler
				// is created.
				if (this.directShowHandler != null)
					return this.directShowHandler.Volume;
				else
					return this.currentVolume;
			}
			set
			{
				this.currentVolume = value;
				if (this.directShowHandler != null)
					this.directShowHandler.Volume = value;
			}
		}

		/// <summary>
		/// Start playing the stream
		/// </summary>
		public void Play()
		{
			if (this.directShowHandler != null)
				this.directShowHandler.Play();
		}

		/// <summary>Pauses the playing of the media.</summary>
		public void Pause()
		{
			if (this.directShowHandler != null)
				this.directShowHandler.Pause();
		}

		/// <summary>Pauses the poster frame.</summary>
		public void PosterFramePause()
		{
			if (this.directShowHandler != null)
				this.directShowHandler.PosterFramePause();
		}

		/// <summary>Stops the player.</summary>
		public void Stop()
		{
			if (this.directShowHandler != null)
				this.directShowHandler.Stop();
		}

		/// <summary>Steps the video frames the specified frames.</summary>
		/// <param name="frames">The frames.</param>
		public void Step(UInt32 frames)
		{
			if (this.directShowHandler != null)
				this.directShowHandler.Step(frames);
		}

		private static void TierChangedHandler(object sender, EventArgs arg)
		{
			PriroRixElement.tier = RenderCapability.Tier >> 16;
		}
	}
}
