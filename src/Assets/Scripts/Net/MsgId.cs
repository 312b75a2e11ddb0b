public class MsgId
{
    public const uint WINGACTIVE_MSG_ID = ProtoSendID.MSG_WING_ACTIVE; // 1353: (id:uint16), RoleWingUI sends wconfig.id
    public const uint WINGSTARUP_MSG_ID = ProtoSendID.MSG_WING_STAR_UP; // 1356: (id:uint16, num:uint8), RoleWingUI sends wconfig.id, 1 or 10
    public const uint WING_IMPRIT_MSG_ID = ProtoSendID.MSG_WING_IMPRINT; // 1362: (id:uint8), RoleWingUI sends the imprint id
}
