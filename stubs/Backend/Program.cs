// Stand-in for the app's REST backend (BaseWebService.AppBaseUrl): the command line that starts it.
// Usage: dotnet run --project stubs/Backend -- --port 5080 [--token-ttl <seconds>]
using System;
using System.Globalization;
using Microsoft.Extensions.Hosting;

namespace SolveRio.Backend
{
    static class Program
    {
        static void Main(string[] args)
        {
            int port = 5080;
            TimeSpan? ttl = null;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port") port = int.Parse(args[++i], CultureInfo.InvariantCulture);
                else if (args[i] == "--token-ttl") ttl = TimeSpan.FromSeconds(double.Parse(args[++i], CultureInfo.InvariantCulture));
            }
            var (app, _) = BackendServer.Start(port, ttl);
            Console.WriteLine($"SolveRio backend listening on {BackendServer.BaseUrl(app)}");
            app.WaitForShutdown();
        }
    }
}
