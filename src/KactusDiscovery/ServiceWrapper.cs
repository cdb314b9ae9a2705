using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds the WCF client channel of contract T for the service valueB at the host and port
    /// valueA, over net.tcp without security (the contract needs a binding with sessions).
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
            Channel = factory.CreateChannel();
        }
    }
}
