// Stand-ins for the servers and devices the time recorder talks to, which can't be had here.
// Usage: StubServers streammanager <port> <id> <password>
//        StubServers registry <port> <controllers.json>
//        StubServers emit <port> [passing ...]
switch (args.Length > 0 ? args[0] : "")
{
    case "streammanager": StreamManagerStandIn.Run(args.Skip(1).ToArray()); break;
    case "registry": TimingRegistryStandIn.Run(args.Skip(1).ToArray()); break;
    case "emit": EmitUnitStandIn.Run(args.Skip(1).ToArray()); break;
    default: Console.Error.WriteLine("usage: StubServers streammanager|registry|emit ..."); return 1;
}
return 0;
