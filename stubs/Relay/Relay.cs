// Stand-in for the relay server (wss://websocket-relay.example) and the helper page behind it: a websocket server on
// loopback that accepts the "unity" subprotocol, passes each message a client sends to the other clients, and sends
// each line typed on standard input to every client, as the helper page would.
using System;
using System.Linq;
using System.Net;
using WebSocketSharp;
using WebSocketSharp.Server;

public class Relay : WebSocketBehavior
{
    public Relay()
    {
        Protocol = "unity";
    }

    protected override void OnMessage(MessageEventArgs e)
    {
        foreach (string id in Sessions.ActiveIDs.Where(id => id != ID))
        {
            Sessions.SendTo(e.Data, id);
        }
    }

    public static WebSocketServer Start(int port)
    {
        WebSocketServer server = new WebSocketServer(IPAddress.Loopback, port);
        server.AddWebSocketService<Relay>("/");
        server.Start();
        return server;
    }

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 4649;
        WebSocketServer server = Start(port);
        Console.WriteLine($"Relay listening on ws://127.0.0.1:{port}/; each line typed here goes to every client.");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            server.WebSocketServices["/"].Sessions.Broadcast(line);
        }
        server.Stop();
    }
}
