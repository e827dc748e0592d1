using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds a sessionful net.tcp channel of contract T to net.tcp://{host}:{port}/{name of T}.
    /// </summary>
    public class ServiceWrapper<T>
    {
        private readonly string host;
        private readonly string port;

        public ServiceWrapper(string host, string port)
        {
            this.host = host;
            this.port = port;
        }

        public T Channel
        {
            get
            {
                var address = new EndpointAddress("net.tcp://" + host + ":" + port + "/" + typeof(T).Name);
                return new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address).CreateChannel();
            }
        }
    }
}
