// Stand-in for the community template site (a sign-in site that can't be reached here),
// used to run and test the program's template import and export.

using System;
using System.IO;
using System.Threading;

namespace ThwackStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 3 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("Usage: ThwackStandIn PORT USERNAME PASSWORD [TEMPLATES_FOLDER]");
                return 1;
            }

            string folder = args.Length > 3
                ? args[3]
                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "templates");

            var server = new ThwackServer(port, args[1], args[2], folder);
            server.Start();
            Console.WriteLine("Listening on http://127.0.0.1:" + port + "/ with templates from " + folder);

            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
