using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.Tilemaps;
using WebSocketSharp.Server;
using Xunit;

public class HelperTests : Play
{
    // Made before the scene, so that its websocket controller connects to this relay.
    private readonly WebSocketServer relay = StartRelay();

    private static WebSocketServer StartRelay()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Scenes.relayUrl = $"ws://127.0.0.1:{port}/";
        return Relay.Start(port);
    }

    // The helper page's message, through the relay, until the game has logged what it did with it.
    private void Send(string message, string logged)
    {
        relay.WebSocketServices["/"].Sessions.Broadcast(message);
        Stopwatch clock = Stopwatch.StartNew();
        while (!output.ToString().Contains(logged) && clock.ElapsedMilliseconds < 5000)
        {
            Engine.Step();
        }
        Assert.Contains(logged, output.ToString());
    }

    [Fact]
    public void HelperMessagesReachTheGameThroughTheRelay()
    {
        Send("{\"type\":\"triggerDialogue\",\"nodeID\":5}", "Processing triggerDialogue message for NodeID: 5");
        Engine.Run(1f);
        Assert.Equal("I'm his 'father'", Text("RedPanel"));
        Send("{\"type\":\"triggerDialogue\",\"nodeID\":42}", "Warning: Node ID 42 not found in dialogue nodes.");
        Send("{\"type\":\"changeGravity\",\"gravity\":2}", "Setting gravityScale of Crate to 2");
        Assert.Equal(2f, Find<Rigidbody2D>("Crate").gravityScale);
        Send("{\"type\":\"fly\"}", "Warning: Received unknown message type: fly");
        Send("open the door", "Error: JSON parsing error");
        Press(KeyCode.Space);
        Send("{\"type\":\"clearTileAction\"}", "Sound: door open");
        Assert.False(Find<Tilemap>("Doors").HasTile(new Vector3Int(1, -24, 0)));
        Engine.Run(1f);
        Assert.Equal("Well done!", Text("RedPanel"));
        Press(KeyCode.Space);
        Engine.Run(1.5f);
        Assert.Equal("The door is open, let's go", Text("RedPanel"));
        Press(KeyCode.Space);
        Engine.Run(0.6f);
        Assert.Equal(At("RedWaypoint21"), At("Red"));
        Assert.Equal("Give it up", Text("NarrationPanel"));
        Engine.Run(1.5f);
        Assert.Equal("No No NO!", Text("RedPanel"));
    }

    public override void Dispose()
    {
        base.Dispose();
        relay.Stop();
    }
}
