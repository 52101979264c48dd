// Stand-in for the application that the deployer downloads and starts: writes the arguments it got,
// one a line, to arguments.txt beside itself.
using System.IO;
using System.Reflection;

namespace SampleApp
{
    static class Program
    {
        static void Main(string[] args)
        {
            File.WriteAllLines(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "arguments.txt"), args);
        }
    }
}
