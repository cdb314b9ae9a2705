/*
 * Tests what KBiCalif does with its WCF channel when the shared Server fixture is restarted or
 * stopped under a bridge that has logged in, and what Dispose leaves the channel in. The
 * constructor restarts the host, so each test begins on new sessions. A test then logs in,
 * restarts or stops the server, and checks the next call's result or the message of its
 * COMException. The channel is read by reflection from KBiCalif's private appServer field.
 */
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Proxies;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Xunit;

namespace KBiCalifBD.Tests
{
    /// <summary>What KBiCalif does with its channel when the server restarts or drops, and on Dispose.</summary>
    public class ChannelTests : IClassFixture<Server>
    {
        readonly Server server;

        /// <summary>Each test starts on a restarted server, away from the sessions that others closed.</summary>
        public ChannelTests(Server server)
        {
            this.server = server;
            // xUnit builds a new instance for each test, so this restart runs before every test.
            Restart();
        }

        void Restart()
        {
            server.Stop();
            server.Start();
        }

        [Fact]
        public void ARetryingCall_SucceedsThroughTheReplayedLogin()
        {
            KBiCalif bridge = server.Login();
            // The restart ends the session that logged in, and the stub throws on a new session
            // until it logs in. The expected 1 is the stub's array length, so the call must have
            // reached it after a login.
            Restart();
            object data;
            string error;
            Assert.Equal(1, bridge.EjecutarSQL(new object[] { "SELECT 2" }, out data, out error));
            Assert.Equal(new object[] { "SELECT 2" }, data);
        }

        [Fact]
        public void Generic_DoesNotRetryAndGivesTheInactivityMessage()
        {
            KBiCalif bridge = server.Login();
            Restart();
            object data;
            // Unlike EjecutarSQL, Generic is expected to fail after the restart with the
            // inactivity text rather than log in again.
            Assert.EndsWith("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente",
                Assert.Throws<COMException>(() => bridge.Generic(new object[] { "a" }, out data)).Message);
        }

        [Fact]
        public void ARetry_ThrowsTheErrorTextWhenTheReplayedLoginReturnsOne()
        {
            int result;
            object data;
            string error;
            // An empty user makes the stub return 1 with "No user was given". After the restart,
            // that text is expected as the exception message.
            KBiCalif bridge = server.Login("", out result, out data, out error);
            Restart();
            Assert.Equal("No user was given",
                Assert.Throws<COMException>(() => bridge.EjecutarSQL(new object[] { "SELECT 3" }, out data, out error)).Message);
        }

        [Fact]
        public void ProgramLogin_OnADroppedServerReturnsZeroWithDataZero()
        {
            KBiCalif bridge = server.Login();
            server.Stop();
            object data;
            string error;
            // With the host stopped, the test expects a return value of 0, data of 0 and a
            // non-empty error text rather than an exception.
            Assert.Equal(0, bridge.ProgramLogin(new object[] { "ana" }, out data, out error));
            Assert.Equal(0, data);
            Assert.NotEmpty(error);
        }

        [Fact]
        public void Dispose_ClosesTheChannel()
        {
            KBiCalif bridge = server.Login();
            bridge.Dispose();
            Assert.Equal(CommunicationState.Closed, Channel(bridge).State);
        }

        [Fact]
        public void Dispose_AbortsAFaultedChannel()
        {
            KBiCalif bridge = server.Login();
            // Mono never faults a channel by itself, so the test faults the channel behind Mono's proxy.
            RealProxy proxy = RemotingServices.GetRealProxy(Channel(bridge));
            // Reads the private "channel" field of Mono's proxy and calls the non-public
            // CommunicationObject.Fault on it, which puts the channel in the Faulted state.
            object channel = proxy.GetType().GetField("channel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(proxy);
            typeof(CommunicationObject).GetMethod("Fault", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(channel, null);
            Assert.Equal(CommunicationState.Faulted, Channel(bridge).State);
            bridge.Dispose();
            // Aborting a channel leaves it Closed, so this checks that Dispose also gets a faulted
            // channel out of Faulted.
            Assert.Equal(CommunicationState.Closed, Channel(bridge).State);
        }

        static IClientChannel Channel(KBiCalif bridge)
        {
            return (IClientChannel)typeof(KBiCalif).GetField("appServer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(bridge);
        }
    }
}
