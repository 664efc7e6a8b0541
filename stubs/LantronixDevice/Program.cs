// Stand-in for Lantronix device hardware: one simulated device per loopback address given, e.g.
// dotnet run --project stubs/LantronixDevice -- 127.0.0.2 127.0.0.3
using System.Net;
using LantronixDevice;

var devices = args.Select(a => new SimulatedDevice(IPAddress.Parse(a))).ToList();
Console.WriteLine("Simulating " + devices.Count + " Lantronix device(s) on UDP 30718.");
await Task.WhenAll(devices.Select(d => d.RunAsync(CancellationToken.None)));
