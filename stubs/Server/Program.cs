// Stand-in of the content server and the handwriting recognition service: runs it alone (--port N, --data DIR) until killed.
using System;
using System.Threading;

namespace StandInServer
{
    static class Program
    {
        static void Main(string[] args)
        {
            string dir = null;
            int port = 0;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--data") dir = args[i + 1];
            }
            using var server = new ContentServer(dir, port);
            server.Start();
            Console.WriteLine(server.BaseUrl);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
