public class ProtoGC
{
    public const uint GC_SHOP_GOODS_llIST = ProtoSendID.MSG_SHOP_GET_LIST; // 751: (shopid:uint8), VipShopUI sends shopType
    public const uint GC_SHOP_GOODS_BUY = ProtoSendID.MSG_SHOP_BUY; // 753: (shopid:uint8, id:uint32, num:uint8), VipShopUI sends type, goods id, count
    public const uint GC_CREATE_TEAM = ProtoSendID.MSG_TEAM_CREATE; // 1101: (type, step, lv, name, password), CreateTeamUI sends the same five
    public const uint GC_RECEIVE_VIP_REWARD = ProtoSendID.MSG_VIP_GET_DAILY_REWARD; // 1604: no fields; answer 1606 dispatches "vip_reward_ok" that VipShopUI listens to
}
