// Stand-in for the Telvonex jog shuttle device and its COM server, which can't be had here: a
// managed connection point container with one connection point for _ITelvonexJogShuttleEvents,
// which fires the device's five events on every advised sink.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using BriraDex;

namespace JogShuttle
{
    public class JogShuttleDevice : IConnectionPointContainer, IConnectionPoint
    {
        const int CONNECT_E_NOCONNECTION = unchecked((int)0x80040200);

        readonly Dictionary<int, _ITelvonexJogShuttleEvents> sinks = new Dictionary<int, _ITelvonexJogShuttleEvents>();
        int nextCookie = 1;

        /// <summary>
        /// The cookies of the sinks advised now.
        /// </summary>
        public ICollection<int> Cookies
        {
            get { return sinks.Keys; }
        }

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            if (riid != typeof(_ITelvonexJogShuttleEvents).GUID)
            {
                throw new COMException("No connection point for " + riid, CONNECT_E_NOCONNECTION);
            }
            ppCP = this;
        }

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
        {
            // Enumerating the points throws here, whereas a COM connection point container hands
            // back an enumerator of them.
            throw new NotImplementedException();
        }

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            pdwCookie = nextCookie++;
            sinks.Add(pdwCookie, (_ITelvonexJogShuttleEvents)pUnkSink);
        }

        public void Unadvise(int dwCookie)
        {
            // An unknown cookie is silently ignored here, whereas the COM connection point
            // contract has Unadvise fail with CONNECT_E_NOCONNECTION.
            sinks.Remove(dwCookie);
        }

        public void GetConnectionInterface(out Guid pIID)
        {
            pIID = typeof(_ITelvonexJogShuttleEvents).GUID;
        }

        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC)
        {
            ppCPC = this;
        }

        public void EnumConnections(out IEnumConnections ppEnum)
        {
            throw new NotImplementedException();
        }

        public void PressButton(int button)
        {
            Fire(sink => sink.ButtonDown(button));
        }

        public void ReleaseButton(int button)
        {
            Fire(sink => sink.ButtonUp(button));
        }

        public void MoveShuttle(int position)
        {
            Fire(sink => sink.ShuttleMove(position));
        }

        public void TurnJog(int delta)
        {
            Fire(sink => sink.JogMove(delta));
        }

        public void RaiseError(int errorCode)
        {
            Fire(sink => sink.Error(errorCode));
        }

        void Fire(Action<_ITelvonexJogShuttleEvents> raise)
        {
            foreach (var sink in new List<_ITelvonexJogShuttleEvents>(sinks.Values))
            {
                raise(sink);
            }
        }
    }
}
