// Stand-in for the game server: a console program on 127.0.0.1 that decodes each request with the
// project's own ProtoStructArr and ProtoStreamUtil (NetManager's wire format: 2-byte big-endian body
// length, then the 2-byte message id and the fields) and answers from the reply table replies.json.
// It holds no game rules: the table says, for each request id, which messages go back and their values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;

public class GameServer
{
    private readonly TcpListener _listener;
    private readonly Dictionary<string, JsonElement> _replies = new Dictionary<string, JsonElement>();

    public GameServer(string replyFile, int port)
    {
        JsonDocumentOptions opt = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
        JsonDocument doc = JsonDocument.Parse(File.ReadAllText(replyFile), opt);
        foreach (JsonProperty p in doc.RootElement.EnumerateObject())
        {
            _replies[p.Name] = p.Value;
        }
        _listener = new TcpListener(IPAddress.Loopback, port);
    }

    public int port
    {
        get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
    }

    public void start()
    {
        _listener.Start();
        Thread t = new Thread(acceptLoop);
        t.IsBackground = true;
        t.Start();
    }

    public void stop()
    {
        _listener.Stop();
    }

    private void acceptLoop()
    {
        try
        {
            while (true)
            {
                TcpClient client = _listener.AcceptTcpClient();
                Thread t = new Thread(() => serve(client));
                t.IsBackground = true;
                t.Start();
            }
        }
        catch (SocketException)
        {
        }
    }

    private void serve(TcpClient client)
    {
        Console.WriteLine("client connected " + client.Client.RemoteEndPoint);
        try
        {
            using (NetworkStream stream = client.GetStream())
            {
                byte[] head = new byte[2];
                while (readAll(stream, head))
                {
                    byte[] body = new byte[(head[0] << 8) | head[1]];
                    if (!readAll(stream, body))
                    {
                        break;
                    }
                    answer(stream, body);
                }
            }
        }
        catch (IOException)
        {
        }
        client.Close();
        Console.WriteLine("client left");
    }

    private static bool readAll(Stream stream, byte[] buffer)
    {
        for (int got = 0, n; got < buffer.Length; got += n)
        {
            n = stream.Read(buffer, got, buffer.Length - got);
            if (n <= 0)
            {
                return false;
            }
        }
        return true;
    }

    private void answer(Stream stream, byte[] body)
    {
        BinaryReader reader = new BinaryReader(new MemoryStream(body));
        uint id = ProtoStreamUtil.readUInt16Reverse(reader);
        ProtoStructArr.PPA[] arr = ProtoStructArr.getProtoStruct(id);
        if (arr == null)
        {
            Console.WriteLine("recv " + id + ": unknown message id");
            return;
        }
        bool ok;
        DynamicObj request = ProtoStreamUtil.read(reader, arr, out ok);
        Console.WriteLine("recv " + id + " " + request);
        JsonElement replies = default(JsonElement);
        bool found = false;
        foreach (DictionaryEntry f in request)
        {
            found = found || _replies.TryGetValue(id + " " + f.Key + "=" + f.Value, out replies);
        }
        if (!found && !_replies.TryGetValue(id.ToString(), out replies))
        {
            Console.WriteLine("  no answer in the reply table for " + id);
            return;
        }
        foreach (JsonElement r in replies.EnumerateArray())
        {
            // the first "id" is the message's; a second one is its field "id" (the last one is read as the field)
            uint rid = 0;
            foreach (JsonProperty f in r.EnumerateObject())
            {
                if (f.Name == "id")
                {
                    rid = f.Value.GetUInt32();
                    break;
                }
            }
            DynamicObj msg = build(r, ProtoStructArr.getProtoStruct(rid), request);
            ArrayList buffer = new ArrayList();
            ProtoStreamUtil.writeUInt16Reverse((ushort)rid, buffer);
            ProtoStreamUtil.write(msg, ProtoStructArr.getProtoStruct(rid), buffer);
            byte[] data = new byte[buffer.Count + 2];
            data[0] = (byte)(buffer.Count >> 8);
            data[1] = (byte)buffer.Count;
            buffer.CopyTo(data, 2);
            stream.Write(data, 0, data.Length);
            Console.WriteLine("  send " + rid + " " + msg);
        }
    }

    // the fields of one message: written out in the table, "$field" from the request (a list too), "$now" the clock
    private static DynamicObj build(JsonElement e, ProtoStructArr.PPA[] arr, DynamicObj request)
    {
        DynamicObj obj = new DynamicObj();
        foreach (ProtoStructArr.PPA p in arr)
        {
            JsonElement v;
            bool has = e.TryGetProperty(p.name, out v);
            if (p.list != null && !(has && v.ValueKind == JsonValueKind.String))
            {
                List<DynamicObj> list = new List<DynamicObj>();
                if (has)
                {
                    foreach (JsonElement one in v.EnumerateArray())
                    {
                        list.Add(build(one, p.list, request));
                    }
                }
                obj[p.name] = list;
            }
            else if (!has)
            {
                obj[p.name] = p.type == 0 ? (object)false : p.type >= 7 ? (object)string.Empty : 0;
            }
            else if (v.ValueKind == JsonValueKind.String && v.GetString() == "$now")
            {
                obj[p.name] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            }
            else if (v.ValueKind == JsonValueKind.String && v.GetString().StartsWith("$"))
            {
                obj[p.name] = request[v.GetString().Substring(1)];
            }
            else
            {
                obj[p.name] = v.ValueKind == JsonValueKind.String ? v.GetString()
                    : v.ValueKind == JsonValueKind.Number ? (object)v.GetInt64() : v.GetBoolean();
            }
        }
        return obj;
    }

    public static void Main(string[] args)
    {
        int port = 6543;
        string table = Path.Combine(AppContext.BaseDirectory, "replies.json");
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--port")
            {
                port = int.Parse(args[i + 1]);
            }
            else if (args[i] == "--replies")
            {
                table = args[i + 1];
            }
        }
        GameServer server = new GameServer(table, port);
        server.start();
        Console.WriteLine("game server stand-in on 127.0.0.1:" + server.port + ", replies from " + table);
        Thread.Sleep(Timeout.Infinite);
    }
}
