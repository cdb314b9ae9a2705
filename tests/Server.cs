using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using Xunit;

// The server's printed lines are shared through Console, so test classes run one at a time.
// Mono's listener can lose a connection that comes while it closes another session, so tests keep their
// sessions open, and the ones that close them start on a restarted server.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace KBiCalifBD.Tests
{
    /// <summary>The stand-in server of stubs/KBiCalifServer, hosted on a loopback port of its own.</summary>
    public class Server : IDisposable
    {
        static readonly StringWriter printed = new StringWriter();
        public readonly string HostPort;
        ServiceHost host;
        KBiCalif bridge;

        public Server()
        {
            Console.SetOut(printed);
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            HostPort = "localhost:" + ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            Start();
        }

        public string Printed { get { return printed.ToString(); } }

        /// <summary>One logged-in KBiCalif that the tests of a class share, made when first asked for.</summary>
        public KBiCalif Bridge { get { return bridge ?? (bridge = Login()); } }

        public void Start()
        {
            host = KBiCalifServer.AppServer.Open("net.tcp://" + HostPort + "/KBiCalifWCF");
        }

        /// <summary>Closes the host, or does nothing when it is closed. Mono's close can wait for an accept that
        /// started as it closed, so the wait is bounded.</summary>
        public void Stop()
        {
            host.Close(TimeSpan.FromSeconds(1));
        }

        /// <summary>A KBiCalif as a COM client sets it up: Set_Appserver, then ProgramLogin.</summary>
        public KBiCalif Login(string user, out int result, out object data, out string error)
        {
            KBiCalif bridge = new KBiCalif();
            bridge.Set_Appserver(HostPort, "KBiCalifWCF");
            result = bridge.ProgramLogin(new object[] { user, "secreto" }, out data, out error);
            return bridge;
        }

        public KBiCalif Login()
        {
            int result;
            object data;
            string error;
            return Login("ana", out result, out data, out error);
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
