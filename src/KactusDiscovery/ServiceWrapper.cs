using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds the WCF client channel of contract T for the service serviceName at hostPort,
    /// over net.tcp without security (the contract needs a binding with sessions).
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string hostPort, string serviceName)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + hostPort + "/" + serviceName));
            Channel = factory.CreateChannel();
        }
    }
}
