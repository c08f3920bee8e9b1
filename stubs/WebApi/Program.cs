// Stand-in for the app's web hosts: `WebApi PORT CERT.pem` proxies on 127.0.0.1,PORT and writes
// the certificate to trust to CERT.pem, until it is stopped.
using System;
using System.IO;
using System.Threading;

namespace WebApi
{
    static class Program
    {
        static void Main(string[] args)
        {
            var server = new WebServer(int.Parse(args[0]), Path.Combine(AppContext.BaseDirectory, "podaci"), args[1]);
            Console.WriteLine("web stand-in on 127.0.0.1," + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
