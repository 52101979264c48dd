// Stand-in for the deployment server, which can't be had here: starts DeployerService.
using System;

namespace DeployerServer
{
    static class Program
    {
        /// <summary>
        /// Usage: DeployerServer.exe ENDPOINT FOLDER, e.g. net.tcp://localhost:8732/Deployer server
        /// </summary>
        static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.WriteLine("usage: DeployerServer.exe ENDPOINT FOLDER");
                return 2;
            }
            using (new DeployerService(args[1]).Open(args[0]))
            {
                Console.WriteLine("Serving {0} at {1}; press Enter to stop.", args[1], args[0]);
                Console.ReadLine();
            }
            return 0;
        }
    }
}
