
/// <summary>
/// 接收状态：先读2字节的包头(包长)，再读包体
/// </summary>
public enum ReadState
{
    Head,
    Body
}

/// <summary>
/// 一次异步接收的缓冲和剩余要读的字节数
/// </summary>
public class ReadFlag
{
    public byte[] data;
    /// <summary>
    /// Bytes still missing; the next read starts at data.Length minus this.
    /// </summary>
    public int data_left;
}
