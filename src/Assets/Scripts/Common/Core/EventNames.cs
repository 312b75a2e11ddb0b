public class EventNames
{
    //收到协议, 参数为协议内容
    public const string RCV_PROTO = "rcv_proto";
}
