// Stand-in for the proxy core (xray as "vpn-service", sing-box as "tun-service"), which no registry here serves.
// Started as the real core is (`run -c <file>`, or `-c stdin:` / `-c stdin` with the config on standard input),
// it reads the JSON config and serves each `http` inbound on its listen address and port as a plain HTTP proxy
// (CONNECT and absolute-URI requests) that forwards straight to the destination: no tunnel, no tun device.
// It runs until it is killed.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;

namespace IxmeZa.Stubs.ProxyCore;

public static class Program
{
    public static async Task Main(string[] args)
    {
        var configArgument = args.SkipWhile(a => a != "-c" && a != "-config").Skip(1).FirstOrDefault() ?? "config.json";
        var json = configArgument.StartsWith("stdin") ? await Console.In.ReadToEndAsync() : await File.ReadAllTextAsync(configArgument);
        var inbounds = JsonNode.Parse(json)!["inbounds"]?.AsArray() ?? [];

        var listeners = new List<Task>();
        foreach (var inbound in inbounds)
        {
            var protocol = (string)(inbound!["protocol"] ?? inbound["type"]);
            var port = (int?)(inbound["port"] ?? inbound["listen_port"]);
            if (protocol != "http" || port is null)
            {
                continue;
            }
            var listener = new TcpListener(IPAddress.Parse((string)inbound["listen"] ?? "127.0.0.1"), port.Value);
            listener.Start();
            listeners.Add(AcceptAsync(listener));
        }

        await Task.WhenAll(listeners.Append(Task.Delay(Timeout.Infinite)));
    }

    private static async Task AcceptAsync(TcpListener listener)
    {
        while (true)
        {
            var client = await listener.AcceptTcpClientAsync();
            _ = Task.Run(() => ServeAsync(client));
        }
    }

    private static async Task ServeAsync(TcpClient client)
    {
        using var _ = client;
        var clientStream = client.GetStream();
        var head = await ReadHeadAsync(clientStream);
        if (head is null)
        {
            return;
        }

        var lines = head.Split("\r\n").ToList();
        var requestLine = lines[0].Split(' ');
        var isConnect = requestLine[0] == "CONNECT";
        var target = isConnect ? new Uri($"http://{requestLine[1]}") : new Uri(requestLine[1]);

        using var upstream = new TcpClient();
        try
        {
            await upstream.ConnectAsync(target.Host, target.Port);
        }
        catch (Exception)
        {
            await clientStream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 502 Bad Gateway\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"));
            return;
        }

        var upstreamStream = upstream.GetStream();
        if (isConnect)
        {
            await clientStream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection Established\r\n\r\n"));
        }
        else
        {
            // origin form towards the server, one request a connection
            lines[0] = $"{requestLine[0]} {target.PathAndQuery} {requestLine[2]}";
            lines.RemoveAll(l => l.StartsWith("Proxy-Connection:", StringComparison.OrdinalIgnoreCase) || l.StartsWith("Connection:", StringComparison.OrdinalIgnoreCase));
            lines.Insert(1, "Connection: close");
            await upstreamStream.WriteAsync(Encoding.ASCII.GetBytes(string.Join("\r\n", lines)));
        }

        await Task.WhenAny(clientStream.CopyToAsync(upstreamStream), upstreamStream.CopyToAsync(clientStream));
    }

    /// <summary>
    ///     Reads the request head up to and with its blank line, byte by byte so that no body is taken.
    /// </summary>
    private static async Task<string> ReadHeadAsync(Stream stream)
    {
        var head = new StringBuilder();
        var buffer = new byte[1];
        while (!head.ToString().EndsWith("\r\n\r\n"))
        {
            if (await stream.ReadAsync(buffer) == 0)
            {
                return null;
            }
            head.Append((char)buffer[0]);
        }
        return head.ToString();
    }
}
