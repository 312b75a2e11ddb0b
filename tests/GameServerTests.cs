extern alias server;
using System;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using Xunit;

public class GameServerTests
{
    /// <summary>
    /// Walks up from the test binary's directory until it finds Game.sln, then returns the path of
    /// the reply table under stubs/GameServer.
    /// </summary>
    private static string table()
    {
        string root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "Game.sln")))
        {
            root = Path.GetDirectoryName(root);
        }
        return Path.Combine(root, "stubs", "GameServer", "replies.json");
    }

    // as NetManager.sendProto: 2-byte big-endian length, 2-byte id, the fields
    private static void send(Stream s, uint id, DynamicObj obj)
    {
        ArrayList buffer = new ArrayList();
        ProtoStreamUtil.writeUInt16Reverse((ushort)id, buffer);
        ProtoStreamUtil.write(obj, ProtoStructArr.getProtoStruct(id), buffer);
        // The prefix counts the id and the fields but not itself. For example, a 10-byte buffer
        // gives 12 bytes sent, starting 0, 10.
        byte[] data = new byte[buffer.Count + 2];
        data[0] = (byte)(buffer.Count >> 8);
        data[1] = (byte)buffer.Count;
        buffer.CopyTo(data, 2);
        s.Write(data, 0, data.Length);
    }

    // as NetManager.parseProtoByte
    private static DynamicObj recv(Stream s, uint expectedId)
    {
        BinaryReader r = new BinaryReader(s);
        // Reads exactly the body's bytes into a stream of their own, so a parse that goes wrong
        // cannot read into the next message.
        int len = (r.ReadByte() << 8) | r.ReadByte();
        BinaryReader body = new BinaryReader(new MemoryStream(r.ReadBytes(len)));
        Assert.Equal(expectedId, (uint)ProtoStreamUtil.readUInt16Reverse(body));
        bool ok;
        DynamicObj obj = ProtoStreamUtil.read(body, ProtoStructArr.getProtoStruct(expectedId), out ok);
        Assert.True(ok);
        // Every byte of the body must be consumed, so a reply that is longer than its struct fails
        // the test.
        Assert.Equal(body.BaseStream.Length, body.BaseStream.Position);
        return obj;
    }

    [Fact]
    public void LoginAndRoleCreationAreAnsweredFromTheTable()
    {
        server::GameServer srv = new server::GameServer(table(), 0);
        srv.start();
        try
        {
            using (TcpClient client = new TcpClient("127.0.0.1", srv.port))
            {
                // A missing reply makes the read throw after 5 s instead of blocking the test
                // forever.
                client.ReceiveTimeout = 5000;
                Stream s = client.GetStream();
                send(s, 1, new DynamicObj("account", "tester"));
                uint now = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                // The server's time must be within 5 s of the test's clock.
                Assert.InRange((uint)recv(s, 4)["unixtime"], now - 5, now + 5);
                // Each recv asserts its id, so a reply that is missing or out of order fails here.
                recv(s, 11);
                recv(s, 6);
                Assert.Equal(1101u, (uint)((DynamicObj[])recv(s, 302)["count"])[0]["gun_id"]);
                recv(s, 402);
                Assert.Equal(101u, (uint)((DynamicObj[])recv(s, 202)["count"])[0]["id"]);
                recv(s, 1272);
                recv(s, 622);
                recv(s, 509);
                recv(s, 1610);
                recv(s, 2);

                // Creating a role with a name is answered with 9 and then the base info, which
                // echoes the name and the role id.
                send(s, 10, new DynamicObj("roleid", 2, "name", "阿强"));
                recv(s, 9);
                DynamicObj baseInfo = recv(s, 102);
                Assert.Equal("阿强", baseInfo["name"]);
                Assert.Equal(2, Convert.ToInt32(baseInfo["role_id"]));

                // A second creation on the same connection, named admin, is answered with message
                // 40.
                send(s, 10, new DynamicObj("roleid", 1, "name", "admin"));
                recv(s, 40);
            }
        }
        finally
        {
            // Stops the server even when an assertion has thrown.
            srv.stop();
        }
    }

    // a signed byte (the shop's buy_state, 752) keeps its sign written and read back: -1 is not 127
    [Fact]
    public void SignedBytesKeepTheirSign()
    {
        ArrayList buffer = new ArrayList();
        ProtoStreamUtil.write(new DynamicObj("shopid", 1, "refresh_num", 0, "count", new System.Collections.Generic.List<DynamicObj> {
            new DynamicObj("id", 1, "buy_state", -1), new DynamicObj("id", 2, "buy_state", 5) }), ProtoStructArr.getProtoStruct(752), buffer);
        bool ok;
        // No length or id is written here, so the read starts directly at the fields; the boxed
        // bytes in the ArrayList are copied to a byte array.
        DynamicObj obj = ProtoStreamUtil.read(new BinaryReader(new MemoryStream((byte[])buffer.ToArray(typeof(byte)))), ProtoStructArr.getProtoStruct(752), out ok);
        Assert.True(ok);
        IList count = (IList)obj["count"];
        Assert.Equal(-1, ((DynamicObj)count[0])["buy_state"]);
        Assert.Equal(5, ((DynamicObj)count[1])["buy_state"]);
    }
}
