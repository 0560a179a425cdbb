// Stand-in for the native DirectShow connector (DShowConnector, BackBuffer, CD3DManager), which
// this machine lacks along with DirectShow and Direct3D. It decodes nothing: it opens a file that
// exists, renders in software only, with a frame size and a duration of its own, moves its
// position with time and rate while running, and queues graph events for ProcessMessages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace LantaRia
{
    internal unsafe struct DShowConnector
    {
        const uint WAIT_OBJECT_0 = 0;
        const uint WAIT_TIMEOUT = 258;
        const int HRESULT_FILE_NOT_FOUND = unchecked((int)0x80070002);
        const int FrameWidth = 320;
        const int FrameHeight = 240;
        const long FrameTicks = TimeSpan.TicksPerSecond / 25;
        const long DurationTicks = 10 * TimeSpan.TicksPerSecond;

        IntPtr graph;              // GCHandle of the Graph holding the event callback and queue
        BackBuffer* renderer;
        PriroRixErrorCategory errorCategory;
        VideoPlayerState state;
        long position;             // 100 ns units, as of startTime
        long startTime;
        double rate;
        long renderedFrame;
        bool completeQueued;
        bool hasAudio;
        int waits;
        internal int volume;

        sealed class Graph
        {
            public DirectShowThread.GraphEventDelegate graphEvent;
            public Queue<int[]> events = new Queue<int[]>();
        }

        Graph Events
        {
            get { return (Graph)GCHandle.FromIntPtr(graph).Target; }
        }

        public static DShowConnector* Create()
        {
            DShowConnector* connector = (DShowConnector*)Marshal.AllocHGlobal(sizeof(DShowConnector));
            *connector = new DShowConnector();
            connector->rate = 1.0;
            connector->renderedFrame = -1;
            return connector;
        }

        public int Open(string source, DirectShowThread.GraphEventDelegate graphEvent, DirectShowThread.PresentImageDelegate present,
                        int x, int y, bool mpeg4Deblocking, H264QualityMode h264QualityMode, bool useTelvonexDecoders,
                        bool forceSoftwareRendering, bool renderAudio, CD3DManager* d3dManager)
        {
            if (!File.Exists(source))
            {
                errorCategory = PriroRixErrorCategory.DirectShow;
                return HRESULT_FILE_NOT_FOUND;
            }
            graph = GCHandle.ToIntPtr(GCHandle.Alloc(new Graph { graphEvent = graphEvent }));
            // No Direct3D here: every source is rendered in software, whatever the manager offers,
            // so no surface is ever presented.
            renderer = BackBuffer.Create(FrameWidth, FrameHeight);
            hasAudio = renderAudio;
            state = VideoPlayerState.Stopped;
            RenderFrame();
            return 0;
        }

        public PriroRixErrorCategory GetErrorCategory()
        {
            return errorCategory;
        }

        public long GetDuration()
        {
            return DurationTicks;
        }

        public int HasAudio()
        {
            return hasAudio ? 1 : 0;
        }

        public int IsUsingSoftwareRendering()
        {
            return 1;
        }

        public void GetVideoSize(out int width, out int height)
        {
            width = FrameWidth;
            height = FrameHeight;
        }

        public BackBuffer* GetRenderer()
        {
            return renderer;
        }

        public void SetMonitorFromPoint(int x, int y)
        {
            // One display and no adapters here: nothing to move to.
        }

        public void Play()
        {
            SetState(VideoPlayerState.Running);
        }

        public void Pause()
        {
            SetState(VideoPlayerState.Paused);
        }

        // The frame at the position is always rendered already: it is the poster frame.
        public void PosterFramePause()
        {
            SetState(VideoPlayerState.Paused);
        }

        public void Stop()
        {
            SetState(VideoPlayerState.Stopped);
        }

        public void Step(uint frames)
        {
            StepSoftwareForward(frames);
        }

        public void StepSoftwareForward(uint frames)
        {
            SetState(VideoPlayerState.Paused);
            SetPosition(position + frames * FrameTicks);
            Queue(GraphEventCode.StepComplete, 0);
        }

        public long GetPosition()
        {
            if (state == VideoPlayerState.Running)
            {
                long now = DateTime.UtcNow.Ticks;
                position = Math.Min(DurationTicks, position + (long)((now - startTime) * rate));
                startTime = now;
                RenderFrame();
                if (position == DurationTicks && !completeQueued)
                {
                    completeQueued = true;
                    Queue(GraphEventCode.Complete, 0);
                }
            }
            return position;
        }

        public void SetPosition(long hns)
        {
            GetPosition();
            position = Math.Max(0, Math.Min(DurationTicks, hns));
            completeQueued = false;
            RenderFrame();
        }

        public double GetRate()
        {
            return rate;
        }

        public void SetRate(double newRate)
        {
            GetPosition();
            rate = newRate;
        }

        public void SetVolume(int newVolume)
        {
            volume = newVolume;
        }

        // The handle can't be waited on here, so the wait is a short sleep that answers a timeout
        // and a signal in turn: the dispatcher then both refreshes the position and runs its work.
        public uint WaitForEvent(int handle)
        {
            Thread.Sleep(10);
            return ++waits % 2 == 0 ? WAIT_OBJECT_0 : WAIT_TIMEOUT;
        }

        public void ProcessMessages()
        {
            Graph events = Events;
            while (events.events.Count > 0)
            {
                int[] graphEvent = events.events.Dequeue();
                events.graphEvent(graphEvent[0], graphEvent[1], graphEvent[2]);
            }
        }

        public void Close()
        {
            SetState(VideoPlayerState.Stopped);
            Events.events.Clear();
        }

        public void Release()
        {
            if (graph != IntPtr.Zero)
            {
                GCHandle.FromIntPtr(graph).Free();
            }
            if (renderer != null)
            {
                renderer->Release();
            }
            fixed (DShowConnector* self = &this)
            {
                Marshal.FreeHGlobal((IntPtr)self);
            }
        }

        void SetState(VideoPlayerState newState)
        {
            GetPosition();
            startTime = DateTime.UtcNow.Ticks;
            if (state != newState)
            {
                state = newState;
                Queue(GraphEventCode.StateChange, (int)newState);
            }
        }

        void Queue(GraphEventCode code, int param1)
        {
            Events.events.Enqueue(new[] { (int)code, param1, 0 });
        }

        void RenderFrame()
        {
            long frame = position / FrameTicks;
            if (frame != renderedFrame)
            {
                renderedFrame = frame;
                renderer->Render(frame);
            }
        }
    }

    // Stand-in for the native software renderer's back buffer: one Bgr32 frame in unmanaged memory.
    internal unsafe struct BackBuffer
    {
        byte* pixels;
        int width;
        int height;
        int hasNewFrame;

        public static BackBuffer* Create(int width, int height)
        {
            BackBuffer* buffer = (BackBuffer*)Marshal.AllocHGlobal(sizeof(BackBuffer));
            buffer->pixels = (byte*)Marshal.AllocHGlobal(width * height * 4);
            buffer->width = width;
            buffer->height = height;
            buffer->hasNewFrame = 0;
            return buffer;
        }

        // Nothing is decoded: each frame is one flat grey whose level is the frame number.
        public void Render(long frame)
        {
            byte level = (byte)frame;
            for (int i = 0; i < width * height * 4; i += 4)
            {
                pixels[i] = pixels[i + 1] = pixels[i + 2] = level;
                pixels[i + 3] = 0xFF;
            }
            hasNewFrame = 1;
        }

        public int HasNewFrame()
        {
            return hasNewFrame;
        }

        public void Retreive(void* destination)
        {
            Buffer.MemoryCopy(pixels, destination, width * height * 4, width * height * 4);
            hasNewFrame = 0;
        }

        public void Release()
        {
            Marshal.FreeHGlobal((IntPtr)pixels);
            fixed (BackBuffer* self = &this)
            {
                Marshal.FreeHGlobal((IntPtr)self);
            }
        }
    }

    // Stand-in for the native Direct3D device manager: a reference count and nothing to manage.
    internal unsafe struct CD3DManager
    {
        int references;

        public static CD3DManager* Create()
        {
            CD3DManager* manager = (CD3DManager*)Marshal.AllocHGlobal(sizeof(CD3DManager));
            manager->references = 1;
            return manager;
        }

        public void Release()
        {
            if (--references == 0)
            {
                fixed (CD3DManager* self = &this)
                {
                    Marshal.FreeHGlobal((IntPtr)self);
                }
            }
        }
    }
}
