using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// A channel of contract T to the application server at host and port:
    /// net.tcp://host:port/ followed by the contract's name without its leading I.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string host, string port)
        {
            EndpointAddress address = new EndpointAddress("net.tcp://" + host + ":" + port + "/" + typeof(T).Name.Substring(1));
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address).CreateChannel();
        }
    }
}
