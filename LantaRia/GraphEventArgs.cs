/*
 * Event-data classes for graph notifications. Each takes its values in the constructor, keeps them
 * in private fields and exposes them through read-only properties. They carry a new player state,
 * whether a frame step was canceled, or a graph event code with its integer error code.
 */
using System;

namespace LantaRia
{
    // Event data for a change of the graph state
    public class GraphStateChangedEventArgs : EventArgs
    {
        private VideoPlayerState state;

        public GraphStateChangedEventArgs(VideoPlayerState state)
        {
            this.state = state;
        }

        public VideoPlayerState State
        {
            get { return state; }
        }
    }

    // Event data for a completed frame step
    public class GraphStepCompletedEventArgs : EventArgs
    {
        private bool canceled;

        public GraphStepCompletedEventArgs(bool canceled)
        {
            this.canceled = canceled;
        }

        public bool IsCanceled
        {
            get { return canceled; }
        }
    }

    // Event data for a graph error
    public class GraphErrorArgs : EventArgs
    {
        private GraphEventCode eventCode;
        private int errorCode;

        /// <summary>
        /// Any GraphEventCode is accepted together with any error value; nothing here checks that
        /// they belong together.
        /// </summary>
        public GraphErrorArgs(GraphEventCode eventCode, int errorCode)
        {
            this.eventCode = eventCode;
            this.errorCode = errorCode;
        }

        public GraphEventCode EventCode
        {
            get { return eventCode; }
        }

        public int ErrorCode
        {
            get { return errorCode; }
        }
    }
}
