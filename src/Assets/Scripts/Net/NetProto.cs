public class NetProto
{
    public const uint CSPKChangePlayer = ProtoSendID.MSG_JJC_GET_INFO; // 721: (type:uint8), PKMain refreshes opponents with 721
    public const uint CSPKResetCD = ProtoSendID.MSG_JJC_CLEAR_CD; // 735: (type:uint8), PKMain resets the cd with 735
    public const uint CSPKGetRankList = ProtoSendID.MSG_JJC_GET_TOP_50; // 738: (type:uint8), PKMain asks the rank list with 738
    public const uint CSPKGetHistory = ProtoSendID.MSG_JJC_GET_RECORD; // 740: (type:uint8), answer 741 is the record list
    public const uint CSPKBuyTime = ProtoSendID.MSG_JJC_RESET_TIME; // 742: (type:uint8), PKMain buys challenge times with 742
}
