/*
 * Connects to a COM object's keypad events: the constructor keeps the object as a connection point
 * container, Init finds the connection point for _ITelvonexKeyPadEvents and starts an empty sink
 * helper list, and Dispose runs Finalize.
 */
namespace BriraDex {
    using System.Runtime.InteropServices;
    
    
    internal sealed partial class _ITelvonexKeyPadEvents_EventProvider : _ITelvonexKeyPadEvents_Event, System.IDisposable {
        
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        
        private System.Collections.ArrayList m_aEventSinkHelpers;
        
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        
        private void Init() {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pConnectionPoint = null;
            // FindConnectionPoint looks up the connection point by this interface GUID.
            System.Guid eventsGuid = typeof(_ITelvonexKeyPadEvents).GUID;
            this.m_ConnectionPointContainer.FindConnectionPoint(ref eventsGuid, out pConnectionPoint);
            this.m_ConnectionPoint = pConnectionPoint;
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        /// <summary>
        /// Neither the connection point nor the helper list is set here, so Init must run before
        /// they are used; a non-container object throws InvalidCastException.
        /// </summary>
        public _ITelvonexKeyPadEvents_EventProvider(object container) {
            this.m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(container));
        }
        
        public void Dispose() {
            this.Finalize();
            // Keeps the garbage collector from running the same cleanup again.
            System.GC.SuppressFinalize(this);
        }
    }
}
