// The start: the server stand-in on a free loopback port, the scene, then frames in real time
// with one typed command a line from standard input (shared with a reader thread).
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

using var server = GameServer.Server.Start();
var host = new Host(server.Url);
var lines = new BlockingCollection<string>();
new Thread(() =>
{
    string line;
    while ((line = Console.ReadLine()) != null)
    {
        lines.Add(line);
    }
    lines.CompleteAdding();
}) { IsBackground = true }.Start();

while (!Runner.Quit && !lines.IsCompleted)
{
    if (lines.TryTake(out string line))
    {
        host.Command(line);
    }
    else
    {
        host.Frame();
        Thread.Sleep((int)(Host.FrameTime * 1000));
    }
}
