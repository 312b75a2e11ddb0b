/// <summary>
/// Binds every protocol handler group to NetManager in one call by invoking each handler class's
/// regist method in turn.
/// </summary>
public class HandlerRegister  {


    /// <summary>
    /// Each regist only binds callbacks and does no network work itself. Guild, Gun, HeroChallenge
    /// and Hero use separate proto ids, so their order in this list does not affect one another.
    /// </summary>
    public static void register()
    {
        LoginHandler.regist();
        GoodsProtoHandler.regist();
        HeroProtoHandler.regist();
        SysProtoHandler.regist();
        PlayerProtoHandler.regist();

        GunProtoHandler.regist();
        DungeonProtoHandler.regist();
        DailyCheckProtoHandler.regist();
        TaskProtoHandler.regist();

        ChatProtoHandler.regist();
        MailProtoHandler.regist();
        FriendProtoHandler.regist();
        TempleProtoHandler.regist();

        JJCProtoHandler.regist();
        ShopProtoHandler.regist();
        TrainingProtoHandler.regist();
        MapProtoHandler.regist();

        SkillPorotoHandler.regist();
        SignProtoHandler.regist();
        EquipProtoHandler.regist();
        DefDungeonProtoHandler.regist();

        TeamProtoHandler.regist();
        ArenaProtoHandler.regist();
        GiftProtoHandler.regist();
        RankProtoHandler.regist();

        PaoProtoHandler.regist();

        HeroChallengeProtoHandler.regist();

        WingProtoHandler.regist();
        MarketProtoHandler.regist();
        TeamDungeonProtoHandler.regist();
        GuildProtoHandler.regist();

        VipProtoHandler.regist();
    }

}
