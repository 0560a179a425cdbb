/*
 * Checks that the event provider classes named by the BriraDex event interfaces turn .NET event
 * handlers into connection point sinks on the jog shuttle device stub, and that each device event
 * reaches the right handler. Provider builds a provider from the ComEventInterfaceAttribute on an
 * event interface, with the device or a recording wrapper around it as the connection point
 * container. Adding a handler advises a sink on the device, and removing it or disposing the
 * provider unadvises it. The device's Cookies show how many sinks are advised at any moment.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using BriraDex;
using JogShuttle;
using Xunit;

namespace Tests
{
    public class BriraDexTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so every test starts with a
        /// device that has no advised sinks.
        /// </summary>
        readonly JogShuttleDevice device = new JogShuttleDevice();

        // What the runtime does when a caller subscribes to a COM object's event: it makes the
        // provider that the events interface names, with the object as its container.
        static object Provider(Type eventInterface, object container)
        {
            var attribute = (ComEventInterfaceAttribute)Attribute.GetCustomAttribute(eventInterface, typeof(ComEventInterfaceAttribute));
            // The attribute's EventProvider type is built with the container as its only
            // constructor argument, so it works against whatever container the caller passes.
            return Activator.CreateInstance(attribute.EventProvider, container);
        }

        _ITelvonexJogShuttleEvents_Event JogShuttleEvents()
        {
            return (_ITelvonexJogShuttleEvents_Event)Provider(typeof(_ITelvonexJogShuttleEvents_Event), device);
        }

        [Fact]
        public void EachJogShuttleEventReachesItsHandler()
        {
            var events = JogShuttleEvents();
            var received = new List<string>();
            events.ButtonDown += button => received.Add("down " + button);
            events.ButtonUp += button => received.Add("up " + button);
            events.ShuttleMove += position => received.Add("shuttle " + position);
            events.JogMove += delta => received.Add("jog " + delta);
            events.Error += errorCode => received.Add("error " + errorCode);

            device.PressButton(3);
            device.ReleaseButton(3);
            device.MoveShuttle(-7);
            device.TurnJog(2);
            device.RaiseError(42);

            // The device calls every sink synchronously inside each method, so the texts arrive in
            // the order the five events were fired.
            Assert.Equal(new[] { "down 3", "up 3", "shuttle -7", "jog 2", "error 42" }, received);
        }

        [Fact]
        public void RemovingAHandlerUnadvisesOnlyItsOwnSink()
        {
            var events = JogShuttleEvents();
            var first = new List<int>();
            var second = new List<int>();
            _ITelvonexJogShuttleEvents_JogMoveEventHandler firstHandler = first.Add;
            events.JogMove += firstHandler;
            events.JogMove += second.Add;
            // Each added handler gets a sink and a cookie of its own, so two handlers on the same
            // event give two cookies.
            Assert.Equal(2, device.Cookies.Count);

            events.JogMove -= firstHandler;
            device.TurnJog(1);

            // Only the first handler's sink was unadvised, so one cookie is left and TurnJog(1)
            // reaches the second list alone.
            Assert.Single(device.Cookies);
            Assert.Empty(first);
            Assert.Equal(new[] { 1 }, second);
        }

        [Fact]
        public void RemovingAHandlerNeverAddedChangesNothing()
        {
            var events = JogShuttleEvents();
            var received = new List<int>();
            events.ButtonDown += received.Add;

            // A new lambda matches no added handler, and ButtonUp has no handler at all, so
            // neither removal may unadvise the ButtonDown sink.
            events.ButtonDown -= button => { };
            events.ButtonUp -= received.Add;
            device.PressButton(5);

            Assert.Single(device.Cookies);
            Assert.Equal(new[] { 5 }, received);
        }

        [Fact]
        public void TheProviderAsksForTheEventsInterface()
        {
            var container = new RecordingContainer(device);
            // The wrapper stands between the provider and the device and records the interface id
            // that the provider looks up.
            var events = (_ITelvonexJogShuttleEvents_Event)Provider(typeof(_ITelvonexJogShuttleEvents_Event), container);

            events.ShuttleMove += position => { };

            // The lookup is passed on to the device, whose FindConnectionPoint throws for any id
            // but that of _ITelvonexJogShuttleEvents, so the recorded id must be that one for the
            // handler to be added.
            Assert.Equal(new Guid("4F12A272-8D8F-48EA-BEC2-B89FB44A00AF"), container.Asked);
        }

        [Fact]
        public void DisposeUnadvisesEverySink()
        {
            var events = JogShuttleEvents();
            var received = new List<int>();
            events.JogMove += received.Add;
            events.Error += received.Add;

            ((IDisposable)events).Dispose();
            device.TurnJog(1);
            device.RaiseError(2);

            // Disposing unadvises the sinks of both events, so no cookie is left and the later
            // events reach no handler.
            Assert.Empty(device.Cookies);
            Assert.Empty(received);
        }

        [Fact]
        public void KeyPadProvidersImplementTheirEventsInterfaceAndDispose()
        {
            // The device only answers for the jog shuttle interface, so no handler is added to
            // these providers; the test checks their types and that Dispose with nothing advised
            // does not throw.
            var keyPad = Provider(typeof(_ITelvonexKeyPadEvents_Event), device);
            var keyPadHandler = Provider(typeof(_ITelvonexKeyPadHandlerEvents_Event), device);

            Assert.IsAssignableFrom<_ITelvonexKeyPadEvents_Event>(keyPad);
            Assert.IsAssignableFrom<_ITelvonexKeyPadHandlerEvents_Event>(keyPadHandler);
            ((IDisposable)keyPad).Dispose();
            ((IDisposable)keyPadHandler).Dispose();
        }

        /// <summary>
        /// Records the id asked for by FindConnectionPoint and forwards the call to the wrapped
        /// container.
        /// </summary>
        class RecordingContainer : IConnectionPointContainer
        {
            readonly IConnectionPointContainer inner;

            public RecordingContainer(IConnectionPointContainer inner)
            {
                this.inner = inner;
            }

            public Guid Asked { get; private set; }

            public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
            {
                // The id is stored before forwarding, so it is kept even when the inner container
                // throws.
                Asked = riid;
                inner.FindConnectionPoint(ref riid, out ppCP);
            }

            public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
            {
                throw new NotImplementedException();
            }
        }
    }
}
