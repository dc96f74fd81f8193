using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// A channel of contract T to the application server at valueA (host) and valueB (port):
    /// net.tcp://valueA:valueB/ followed by the contract's name without its leading I.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            EndpointAddress address = new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name.Substring(1));
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address).CreateChannel();
        }
    }
}
