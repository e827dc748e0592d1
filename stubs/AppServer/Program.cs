// Plain stand-in for the application server: hosts AppServerService over net.tcp on this machine.
using System;
using System.ServiceModel;
using System.Threading;
using AppServerBridge.ServiceReference;

namespace AppServer
{
    public static class Program
    {
        public static ServiceHost Start(int port)
        {
            var host = new ServiceHost(typeof(AppServerService));
            host.AddServiceEndpoint(typeof(IAppServerService), new NetTcpBinding(SecurityMode.None),
                                    "net.tcp://localhost:" + port + "/IAppServerService");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            var host = Start(args.Length > 0 ? int.Parse(args[0]) : 8523);
            Console.WriteLine(host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
