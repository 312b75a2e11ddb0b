namespace Proto
{
    public class MessageType
    {
        public const uint C_DRAW_INFO = ProtoSendID.MSG_GOOD_GET_DRAW_INFO; // 418: no fields, DrawUI sends nothing
        public const uint C_DRAW = ProtoSendID.MSG_GOOD_DRAW; // 420: (drawType:uint8), DrawUI sends _config.id (draw once)
        public const uint C_DRAW_TEN = ProtoSendID.MSG_GOOD_DRAW_TEN; // 423: (drawType:uint8), DrawUI sends _config.id (draw ten)
        public const uint C_ENTER_DUNGEON = ProtoSendID.MSG_DUNGEON_REQUEST_BEGIN; // 503: (DngID:uint16, dngType:uint8, Count:[type, heroID]), DungeonUtils sends id, type, heroes {type, heroID}
        public const uint C_SWEEP_DUNGEON = ProtoSendID.MSG_DUNGEON_SWEEP; // 521: the sweep request (dngID, dngType, times); DungeonDetailPanel passes only the id
    }
}
