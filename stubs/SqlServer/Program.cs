// Stand-in SQL Server: `SqlServer [PORT]` serves the data in this folder's baza.sql and
// procedure.sql on 127.0.0.1 (port 1433 unless told another) until it is stopped.
using System;
using System.Threading;

namespace SqlServer
{
    static class Program
    {
        static void Main(string[] args)
        {
            var server = new Server(args.Length > 0 ? int.Parse(args[0]) : 1433, AppContext.BaseDirectory);
            Console.WriteLine("SQL Server stand-in on 127.0.0.1," + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
