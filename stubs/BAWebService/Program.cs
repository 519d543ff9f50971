// Stand-in for the online backup web service: starts the SOAP server.
// Usage: BAWebService.exe PORT DATAFOLDER   (DATAFOLDER holds accounts.xml and the stored files)
using System;
using System.Threading;

namespace BAWebService
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: BAWebService.exe PORT DATAFOLDER");
                return 2;
            }
            SoapServer server = new SoapServer(int.Parse(args[0]), new DataStore(args[1]));
            server.Start();
            Console.WriteLine("Listening on " + server.ServiceUrl);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
