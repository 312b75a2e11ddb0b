/*
 * Builds a fixed, in-memory table that maps numeric message ids to field layouts, and hands those
 * layouts out by id. The static constructor fills one dictionary once. It uses the helper a() to
 * wrap descriptors into ordered arrays and p() to create each PPA descriptor. A descriptor whose
 * list is set carries its own child layout, so groups can sit inside groups. getProtoStruct is the
 * only public entry point: it returns the stored array for a registered id, a zero-length array
 * for an id registered with no fields, and null for an id never registered.
 */
using System.Collections.Generic;

/// <summary>
/// Has no instance state; everything lives in static members. The runtime runs the static
/// constructor before the first call to getProtoStruct, so callers need no setup step.
/// </summary>
public class ProtoStructArr
{
    /// <summary>
    /// One field descriptor: a name, an integer type code and an optional child layout. Leaves come
    /// from the two-argument constructor and keep list null; groups come from the three-argument
    /// one. Type codes are stored exactly as written in the table, and nothing in this class checks
    /// or interprets them.
    /// </summary>
    public class PPA 
    {
        /// <summary>
        /// Field name exactly as written for that id. Spelling is per entry and not shared: 1272
        /// names a child attr_val while 1275 names the same position attr_value. Code that matches
        /// by name has to use the exact string of the id it handles.
        /// </summary>
        public string name;
        /// <summary>
        /// The type code belongs to the entry, not to the name. lv is 2 in most layouts here but 4
        /// in 803 and 2002, and uid is 6 in 23 but 4 in 2201. For a group node this is the code of
        /// the node itself, which also varies: 2 for the count in 6 and 4 for the count in 402.
        /// </summary>
        public int type;
        /// <summary>
        /// Child layout, null for leaves. Whether a node is a group depends only on this being
        /// non-null, not on its name. 1520 has a field named count with no list, while 1421 has a
        /// group named rewards. Children can be groups themselves, as heroCount inside count in
        /// 723.
        /// </summary>
        public PPA[] list;

        /// <summary>
        /// Leaf constructor. list keeps its default null, which is what marks the node as having no
        /// children.
        /// </summary>
        public PPA(string name, int type)
        {
            this.name = name;
            this.type = type;
        }

        /// <summary>
        /// Group constructor. The array reference is stored as given, so the node holds the very
        /// array that a() returned for its children.
        /// </summary>
        public PPA(string name, int type, PPA[] list)
        {
            this.name = name;
            this.type = type;
            this.list = list;
        }
    }

    /// <summary>
    /// Maps message id to its ordered field layout. Ids are sparse: nothing is registered between
    /// 12 and 20, between 40 and 101, or between 2108 and 2201. Looking up any such gap id yields
    /// null from getProtoStruct.
    /// </summary>
    private static Dictionary<uint, PPA[]> _protoArr;

    /// <summary>
    /// Every entry is written through the indexer setter rather than Add, so a repeated id would
    /// not throw; the later assignment would silently replace the earlier layout. Each id builds
    /// its own PPA objects through p(), so even identical layouts, such as 26 and 30, share no
    /// nodes.
    /// </summary>
    static ProtoStructArr()
    {
        // Must exist before the first assignment below; all entries depend on it.
        _protoArr = new Dictionary<uint, PPA[]>();

        // A single-leaf entry: getProtoStruct(1) returns an array of length 1 whose only element
        // has name "account", type 7 and list null.
        _protoArr[1] = a(
            p("account", 7)
        );
        // Called with no arguments, a() receives a zero-length params array, so id 2 maps to an
        // empty array rather than to null. A caller can tell a registered message with no fields
        // (Length 0) from an unknown id (null).
        _protoArr[2] = a();
        _protoArr[3] = a();
        _protoArr[4] = a(
            p("unixtime", 6)
        );
        _protoArr[5] = a();
        // Smallest nested case. getProtoStruct(6) returns one node, count with type 2, whose list
        // holds one child, step with type 2; so result[0].list[0].name is "step". Ids 7 and 8 just
        // below carry step as a top-level leaf with no group around it.
        _protoArr[6] = a(
            p("count", 2, a(p("step", 2)))
        );
        _protoArr[7] = a(
            p("step", 2)
        );
        _protoArr[8] = a(
            p("step", 2)
        );
        _protoArr[9] = a();
        _protoArr[10] = a(
            p("roleid", 2),
            p("name", 7)
        );
        _protoArr[11] = a();
        _protoArr[12] = a();

        // After the gap from 13 to 19, numbering resumes here; those skipped ids are not in the
        // dictionary.
        _protoArr[20] = a();
        _protoArr[21] = a(
            p("time", 6)
        );
        _protoArr[22] = a(
            p("open_time", 6)
        );
        _protoArr[23] = a(
            p("uid", 6)
        );
        // Widest top-level layout in the table, with three sibling groups. Its 18 top-level nodes
        // run from uid at index 0 to attr_count at index 17. equip_count sits at index 15 with six
        // children (equip_id through sock4), skill_count at 16 with two, and attr_count at 17 with
        // two. Inserting a field anywhere above shifts the index of everything after it.
        _protoArr[24] = a(
            p("uid", 6),
            p("name", 7),
            p("role_id", 2),
            p("face_id", 4),
            p("lv", 2),
            p("sign_id", 4),
            p("power", 6),
            p("arena_score", 4),
            p("wing_id", 4),
            p("wing_lv", 2),
            p("gun_id", 6),
            p("gun_lv", 2),
            p("gun_crit_hurt", 4),
            p("gun_add_hurt", 4),
            p("gun_absorb", 4),
            p("equip_count", 2, a(
                p("equip_id", 2),
                p("equip_lv", 2),
                p("sock1", 6),
                p("sock2", 6),
                p("sock3", 6),
                p("sock4", 6)
                )
            ),
            p("skill_count", 2, a(
                p("skill_id", 6),
                p("skill_lv", 2)
                )
            ),
            p("attr_count", 2, a(
                p("attr_type", 2),
                p("attr_val", 4)
                )
            )
        );

        // One leaf, uid with type 6. The same one-field shape appears for 23, 25, 27 and 29, each
        // as its own array.
        _protoArr[25] = a(
            p("uid", 6)
        );
        // Same names, codes and order as 30. They are separate arrays, so editing one entry leaves
        // the other unchanged.
        _protoArr[26] = a(
            p("uid", 6),
            p("hero_count", 2, a(
                p("hero_id", 6),
                p("lv", 2),
                p("step", 2),
                p("star", 2),
                p("equip1", 2),
                p("equip2", 2),
                p("equip3", 2),
                p("equip4", 2),
                p("equip5", 2),
                p("equip6", 2)
                )
            )
        );

        _protoArr[27] = a(
            p("uid", 6)
        );
        // Plain leaves followed by two groups at indexes 7 and 8. skillcount's children are
        // skilltype and skillid, while 1272 writes skillType for the same position, so letter case
        // matters when matching names.
        _protoArr[28] = a(
            p("uid", 6),
            p("pao_id", 4),
            p("lv", 2),
            p("grow", 4),
            p("hp", 4),
            p("att", 4),
            p("def", 4),
            p("skillcount", 2, a(
                p("skilltype", 2),
                p("skillid", 6)
                )
            ),
            p("attr_count", 2, a(
                p("attr_type", 2),
                p("attr_val", 4)
            ))
        );

        _protoArr[29] = a(
            p("uid", 6)
        );
        // Duplicates the layout of 26 field for field; the two ids stay independent because each
        // call to p() makes new nodes.
        _protoArr[30] = a(
            p("uid", 6),
            p("hero_count", 2, a(
                p("hero_id", 6),
                p("lv", 2),
                p("step", 2),
                p("star", 2),
                p("equip1", 2),
                p("equip2", 2),
                p("equip3", 2),
                p("equip4", 2),
                p("equip5", 2),
                p("equip6", 2)
                )
            )
        );
        _protoArr[40] = a();

        _protoArr[101] = a();
        // Flat layout of 26 leaves with no groups. The fightpos fields sit at indexes 21 to 24 and
        // today_online at 25, so adding a leaf before them moves all five.
        _protoArr[102] = a(
            p("uid", 6),
            p("name", 7),
            p("role_id", 2),
            p("lv", 2),
            p("gun1", 6),
            p("gun2", 6),
            p("exp", 6),
            p("gold", 6),
            p("pink", 6),
            p("rmb", 6),
            p("vip", 2),
            p("vip_exp", 6),
            p("lilian", 4),
            p("honor", 6),
            p("t_honor", 6),
            p("heropoint", 4),
            p("active", 4),
            p("day_active", 4),
            p("type", 2),
            p("face", 4),
            p("guild_id", 4),
            //队伍属性 用于前端界面刷新显示战力
            p("fightpos1", 4),
            p("fightpos2", 4),
            p("fightpos3", 4),
            p("fightpos4", 4),
            p("today_online", 6)
        );
        _protoArr[103] = a();
        // 104 and 105 have the same single-leaf layout, as do 135 and 136, and 137 and 138, below;
        // each id still owns its own nodes.
        _protoArr[104] = a(
            p("name", 7)
        );
        _protoArr[105] = a(
            p("name", 7)
        );
        // A single leaf of type 2. An entry's layout is the whole list of its fields, so a
        // one-field id is a length-1 array and not the bare node.
        _protoArr[106] = a(
            p("reason_id", 2)
        );

        //增删资源
        _protoArr[120] = a(
            p("lilian", 4)
        );
        _protoArr[121] = a(
            p("gold", 6)
        );
        _protoArr[122] = a(
            p("diamond", 6)
        );
        _protoArr[123] = a(
            p("honor", 6)
        );
        _protoArr[124] = a(
            p("tlv", 2),
            p("texp", 6)
        );
        _protoArr[125] = a();
        _protoArr[126] = a(
            p("active", 4),
            p("day_active", 4)
        );
        _protoArr[127] = a(
            p("heropoint", 4)
        );
        _protoArr[128] = a(
            p("pink", 6)
        );
        //修改头像、名字
        _protoArr[135] = a(
            p("faceid", 4)
        );
        _protoArr[136] = a(
            p("faceid", 4)
        );
        //修改队伍
        _protoArr[137] = a(
            p("pos1", 6),
            p("pos2", 6),
            p("pos3", 6),
            p("pos4", 6)
        );
        _protoArr[138] = a(
            p("pos1", 6),
            p("pos2", 6),
            p("pos3", 6),
            p("pos4", 6)
        );
        //获取玩家信息
        _protoArr[139] = a();

        //英雄
        _protoArr[201] = a();
        // The only top-level node is a group whose element has eleven children, id at index 0
        // through equip6 at index 10. Reaching star takes result[0].list[1].
        _protoArr[202] = a(
            p("count", 2, a(
                p("id", 6),
                p("star", 2),
                p("lv", 2),
                p("exp", 6),
                p("step", 2),
                p("equip1", 2),
                p("equip2", 2),
                p("equip3", 2),
                p("equip4", 2),
                p("equip5", 2),
                p("equip6", 2)
                )
            )
        );
        // 203, 204, 207, 210, 213 and 214 all repeat this one-leaf heroid layout with type 6.
        _protoArr[203] = a(
            p("heroid", 6)
        );
        _protoArr[204] = a(
            p("heroid", 6)
        );
        _protoArr[205] = a();
        _protoArr[206] = a(
            p("heroid", 6),
            p("step", 2)
        );
        _protoArr[207] = a(
            p("heroid", 6)
        );
        _protoArr[208] = a();
        _protoArr[209] = a(
            p("heroid", 6),
            p("star", 2)
        );
        _protoArr[210] = a(
            p("heroid", 6)
        );
        _protoArr[211] = a();
        //召唤
        _protoArr[212] = a(
            p("drawType", 2)
        );
        _protoArr[213] = a(
            p("heroid", 6)
        );
        _protoArr[214] = a(
            p("heroid", 6)
        );
        _protoArr[215] = a();
        _protoArr[216] = a(
            p("id", 6)
        );
        _protoArr[217] = a();
        _protoArr[218] = a(
            p("count", 2, a(
                p("heroid", 6),
                p("num", 2),
                p("power", 4)
                )
            )
        );
        _protoArr[219] = a(
            p("id", 6),
            p("result", 2)
        );
        _protoArr[220] = a(
            p("id", 6),
            p("power", 4)
        );
        _protoArr[221] = a();
        _protoArr[222] = a(
            p("count", 2, a(
                p("type", 2),
                p("id", 6),
                p("num", 2)
                )
            )
        );
        _protoArr[223] = a();
        _protoArr[224] = a();
        _protoArr[225] = a();
        _protoArr[226] = a(
            p("hero_id", 6),
            p("power", 4)
        );

        //枪械
        _protoArr[301] = a();
        // Four leaves come before the group, so the group is at index 4. Code that walks an array
        // cannot assume a group comes first or last.
        _protoArr[302] = a(
            p("gun_lv", 2),
            p("gun_crit_hurt", 4),
            p("gun_add_hurt", 4),
            p("gun_absorb", 4),
            p("count", 2, a(
                p("gun_id", 6)
                )
            )
        );
        _protoArr[303] = a(
            p("id", 6)
        );
        _protoArr[304] = a();
        _protoArr[305] = a();
        _protoArr[306] = a(
            p("lv", 2)
        );
        _protoArr[307] = a(
            p("gun_id", 6)
        );
        _protoArr[308] = a(
            p("gun_id", 6)
        );
        _protoArr[309] = a();
        _protoArr[310] = a(
            p("type", 2)
        );
        _protoArr[311] = a(
            p("crit_hurt", 4),
            p("add_hurt", 4),
            p("absorb", 4)
        );
        _protoArr[312] = a();
        _protoArr[313] = a();
        _protoArr[314] = a();
        _protoArr[315] = a(
            p("gunid", 6)
        );
        _protoArr[316] = a();
        _protoArr[317] = a();
        _protoArr[318] = a();

        //物品
        _protoArr[401] = a();
        // The group node here has type 4, while 6 and 218 use 2 for theirs; 1058, 1352 and 1382
        // also use 4.
        _protoArr[402] = a(
            p("count", 4, a(
                p("id", 6),
                p("num", 4)
                )
            )
        );
        // goodid is written without an underscore here and in 431, 438 and 440, while 443 writes
        // good_id; names are kept exactly as typed.
        _protoArr[403] = a(
            p("goodid", 6),
            p("num", 4)
        );
        _protoArr[404] = a(
            p("goodid", 6),
            p("heroid", 6),
            p("num", 4)
        );
        _protoArr[405] = a(
            p("heroid", 6),
            p("lv", 2),
            p("exp", 6)
        );
        _protoArr[410] = a();
        _protoArr[411] = a();
        _protoArr[412] = a(
            p("heroid", 6),
            p("pos", 2)
        );
        _protoArr[413] = a();
        _protoArr[414] = a(
            p("heroid", 6),
            p("equip1", 2),
            p("equip2", 2),
            p("equip3", 2),
            p("equip4", 2),
            p("equip5", 2),
            p("equip6", 2)
        );
        _protoArr[418] = a();
        _protoArr[419] = a(
            p("count", 2, a(
                p("drawType", 2),
                p("num", 2),
                p("nextFreeTime", 6)
                )
            )
        );
        _protoArr[420] = a(
            p("drawType", 2)
        );
        // A leaf at index 0 precedes the group at index 1, whose element has type, id and num; the
        // num child is type 6 here but 2 in 222.
        _protoArr[421] = a(
            p("drawType", 2),
            p("count", 2, a(
                p("type", 2),
                p("id", 6),
                p("num", 6)
                )
            )
        );
        _protoArr[422] = a();
        _protoArr[423] = a(
            p("drawType", 2)
        );
        _protoArr[425] = a();
        // time has type 2 in this entry, while 21, 644 and 2108 give a field of the same name type
        // 6.
        _protoArr[426] = a(
            p("time", 2)
        );
        _protoArr[427] = a();
        _protoArr[428] = a(
            p("count", 2, a(
                p("cost", 2),
                p("rate", 2),
                p("gold", 6)
                )
            )
        );
        _protoArr[429] = a();
        _protoArr[430] = a();
        _protoArr[431] = a(
            p("goodid", 6),
            p("num", 4)
        );
        _protoArr[432] = a();
        _protoArr[433] = a();
        _protoArr[435] = a(
            p("goodid", 6)
        );
        _protoArr[436] = a();
        _protoArr[437] = a();
        _protoArr[438] = a(
            p("goodid", 6),
            p("num", 4)
        );
        _protoArr[439] = a(
            p("count", 2, a(
                p("goodid", 6)
                )
            )
        );
        _protoArr[440] = a(
            p("goodid", 6),
            p("num", 4)
        );
        _protoArr[441] = a();
        _protoArr[442] = a();
        _protoArr[443] = a(
            p("good_id" , 6),
            p("num" , 4)
        );
        _protoArr[444] = a();

        _protoArr[501] = a();
        _protoArr[502] = a(
            p("count", 2, a(
                p("id", 4),
                p("score", 6)
                )
            )
        );
        // Group named Count with a capital C; a case-sensitive comparison such as string equality
        // would not match it against "count". Its children are type and heroID, and it follows two
        // leaves.
        _protoArr[503] = a(
            p("DngID", 4),
            p("dngType", 2),
            p("Count", 2,a(
                p("type",2),
                p("heroID",6)
                )
            )
        );
        _protoArr[504] = a(
            p("DngID", 4),
            p("DngType", 2)
        );
        _protoArr[505] = a(
            p("score", 6),
            p("count", 2, a(
                p("heroid", 6)
                )
            )
        );
        _protoArr[506] = a();
        // Two sibling groups at indexes 0 and 1 with no leaves between them; HeroCount and
        // GiveCount each have three children.
        _protoArr[507] = a(
            p("HeroCount",2,a(
                p("heroID",6),
                p("lv",2),
                p("exp",6)
                )
            ),
            p("GiveCount",2,a(
                p("giveType",2),
                p("giveID",6),
                p("giveNum",6)
                )
            )
        );
        // Three leaves, then a group at index 3 whose children are monid and num, both type 6.
        _protoArr[508] = a(
            p("type", 2),
            p("result", 6),
            p("wave", 2),
            p("count", 2, a(
                p("monid", 6),
                p("num", 6)
                )
            )
        );
        _protoArr[509] = a(
            p("Count", 2, a(
                p("ActiveType", 4),
                p("RewardTimes", 2)
                )
            )
        );
        _protoArr[510] = a();
        _protoArr[511] = a();
        _protoArr[512] = a();
        // Each group element has five children; 516 below lists the same five names and codes as
        // top-level leaves with no group around them.
        _protoArr[513] = a(
            p("count", 2, a(
                p("id", 4),
                p("score", 6),
                p("free_time", 2),
                p("tt_time", 2),
                p("buy_time", 2)
                )
            )
        );
        _protoArr[514] = a(
            p("dngid", 4)
        );
        _protoArr[515] = a(
            p("dngid", 4)
        );
        _protoArr[516] = a(
            p("id", 4),
            p("score", 6),
            p("free_time", 2),
            p("tt_time", 2),
            p("buy_time", 2)
        );
        _protoArr[517] = a();
        _protoArr[518] = a(
            p("activeType", 2)
        );
        _protoArr[519] = a(
            p("activeType", 2)
        );
        _protoArr[520] = a(
            p("activeType", 2)
        );
        _protoArr[521] = a(
            p("dngID", 4),
            p("dngType", 2),
            p("times", 2)
        );
        _protoArr[522] = a();
        _protoArr[523] = a(
            p("sweep_time", 2),
            p("recover_time", 6),
            p("buy_time_left", 2)
        );
        _protoArr[524] = a();
        _protoArr[525] = a(
            p("count", 2, a(
                p("star_id", 2)
                )
            )
        );
        _protoArr[526] = a(
            p("star_id", 2)
        );
        _protoArr[527] = a();
        _protoArr[528] = a();
        _protoArr[529] = a();
        _protoArr[530] = a(
            p("type", 2),
            p("id", 6),
            p("num", 4)
        );
        _protoArr[531] = a();

        _protoArr[601] = a();
        _protoArr[602] = a(
            p("todaycheck", 2),
            p("checked", 2)
        );
        _protoArr[603] = a();
        _protoArr[605] = a(
            p("type", 2),
            p("code", 7)
        );
        // A leaf at index 0, then a group whose children are rewardtype, rewardid and rewardnum;
        // 606's reward num is type 4, while 709 and 1615 use 6 for num.
        _protoArr[606] = a(
            p("type", 2),
            p("count", 2, a(
                p("rewardtype", 2),
                p("rewardid", 6),
                p("rewardnum", 4)
                )
            )
        );
        _protoArr[607] = a(
            p("reason", 2)
        );
        _protoArr[621] = a();
        _protoArr[622] = a(
            p("count", 2, a(
                p("taskid", 6),
                p("process", 6),
                p("state", 2)
                )
            )
        );
        _protoArr[623] = a(
            p("taskid", 6),
            p("process", 6),
            p("state", 2)
        );
        _protoArr[624] = a(
            p("taskid", 6)
        );
        _protoArr[625] = a(
            p("rewardid", 2)
        );
        _protoArr[626] = a();
        _protoArr[627] = a();
        _protoArr[628] = a();
        _protoArr[629] = a(
            p("count", 2, a(
                p("rewardid", 2)
                )
            )
        );
        _protoArr[630] = a();
        _protoArr[631] = a(
            p("last_fresh_time", 6),
            p("finish_num", 4),
            p("count", 2, a(
                p("taskid", 4),
                p("state", 2)
                )
            )
        );
        _protoArr[632] = a(
            p("taskid", 4)
        );
        _protoArr[633] = a();
        _protoArr[634] = a();
        _protoArr[635] = a();
        _protoArr[636] = a();
        _protoArr[637] = a(
            p("task_id", 4)
        );
        _protoArr[638] = a();
        _protoArr[639] = a();

        _protoArr[641] = a(
            p("content", 7)
        );
        _protoArr[642] = a(
            p("content", 7)
        );
        _protoArr[643] = a(
            p("uid", 6),
            p("content", 7)
        );
        _protoArr[644] = a(
            p("time", 6)
        );
        // Each group element has eight children. 647 below has the identical layout, and 649
        // inserts uname at index 1, shifting every later child by one.
        _protoArr[645] = a(
            p("count", 2, a(
                p("uid", 6),
                p("utype", 2),
                p("targetid", 6),
                p("face", 4),
                p("name", 7),
                p("lv", 2),
                p("time", 6),
                p("content", 7)
                )
            )
        );
        _protoArr[646] = a(
            p("time", 6)
        );
        _protoArr[647] = a(
            p("count", 2, a(
                p("uid", 6),
                p("utype", 2),
                p("targetid", 6),
                p("face", 4),
                p("name", 7),
                p("lv", 2),
                p("time", 6),
                p("content", 7)
                )
            )
        );
        _protoArr[648] = a(
            p("time", 6)
        );
        _protoArr[649] = a(
            p("count", 2, a(
                p("uid", 6),
                p("uname", 7),
                p("utype", 2),
                p("targetid", 6),
                p("face", 4),
                p("name", 7),
                p("lv", 2),
                p("time", 6),
                p("content", 7)
                )
            )
        );
        _protoArr[650] = a();
        _protoArr[651] = a(
            p("content", 7)
        );
        _protoArr[652] = a(
            p("endtime", 6)
        );
        _protoArr[653] = a(
            p("content", 7)
        );
        // The same eight fields as one element of the group in 645, but laid out at top level, so
        // here content is result[7] rather than result[0].list[7].
        _protoArr[654] = a(
            p("uid", 6),
            p("utype", 2),
            p("targetid", 6),
            p("face", 4),
            p("name", 7),
            p("lv", 2),
            p("time", 6),
            p("content", 7)
        );
        _protoArr[655] = a();

        _protoArr[661] = a();
        _protoArr[662] = a(
            p("num", 2)
        );
        _protoArr[663] = a();
        _protoArr[664] = a(
            p("count", 2, a(
                p("id", 6),
                p("title", 7),
                p("sender", 7),
                p("time", 6),
                p("read_state", 2),
                p("attach_state", 2)
                )
            )
        );
        _protoArr[665] = a(
            p("id", 6)
        );
        // content has type 8 in this entry while the chat entries from 641 onward give content
        // type 7; the code follows the entry, not the name.
        _protoArr[666] = a(
            p("id", 6),
            p("content", 8),
            p("attach_count", 2, a(
                p("attach_type", 2),
                p("attach_id", 6),
                p("attach_num", 6)
                )
            )
        );
        _protoArr[667] = a(
            p("mailid", 6)
        );
        _protoArr[668] = a();
        _protoArr[669] = a();

        _protoArr[681] = a();
        _protoArr[682] = a(
            p("count", 2, a(
                p("uid", 6),
                p("face", 4),
                p("name", 7),
                p("lv", 2),
                p("viplv", 2),
                p("power", 6),
                p("online_state", 2),
                p("last_online", 6)
                )
            )
        );
        _protoArr[683] = a(
            p("uid", 6)
        );
        _protoArr[684] = a(
            p("uid", 6)
        );
        _protoArr[685] = a(
            p("uid", 6)
        );
        _protoArr[686] = a();
        _protoArr[687] = a();
        _protoArr[688] = a();
        _protoArr[689] = a();
        _protoArr[690] = a();
        _protoArr[691] = a(
            p("count", 2, a(
                p("uid", 6),
                p("face", 4),
                p("name", 7),
                p("lv", 2),
                p("viplv", 2),
                p("power", 6)
                )
            )
        );
        _protoArr[692] = a(
            p("name", 7)
        );
        _protoArr[693] = a(
            p("count", 2, a(
                p("uid", 6),
                p("face", 4),
                p("name", 7),
                p("lv", 2),
                p("viplv", 2),
                p("power", 6)
                )
            )
        );
        _protoArr[694] = a();
        _protoArr[695] = a();
        _protoArr[696] = a(
            p("uid", 6)
        );
        _protoArr[697] = a();
        _protoArr[698] = a();

        _protoArr[701] = a();
        _protoArr[702] = a(
            p("rewardNum", 2)
        );
        _protoArr[703] = a();
        _protoArr[704] = a();
        _protoArr[705] = a(
            p("lv", 2)
        );
        _protoArr[706] = a(
            p("level", 2),
            p("uid", 6),
            p("pow_rate", 4)
        );
        _protoArr[708] = a();
        _protoArr[709] = a(
            p("count", 2, a(
                p("type", 2),
                p("id", 6),
                p("num", 6)
                )
            )
        );
        _protoArr[710] = a();
        _protoArr[711] = a();

        _protoArr[721] = a(
            p("type", 2)
        );
        _protoArr[722] = a(
            p("type", 2)
        );
        // Three levels deep. The group at index 4 has eight children, and its last child heroCount
        // is itself a group. Reaching heroLv takes result[4].list[7].list[1]. A walker that stops
        // after one level of nesting would not reach heroID or heroLv.
        _protoArr[723] = a(
            p("type", 2),
            p("rank", 6),
            p("num", 2),
            p("cdtime", 6),
            p("count", 2, a(
                p("uid", 6),
                p("roleid", 2),
                p("rank", 6),
                p("face", 4),
                p("name", 7),
                p("lv", 2),
                p("power", 6),
                p("heroCount", 2, a(
                    p("heroID", 6),
                    p("heroLv", 2)
                    )
                )
                )
            )
        );
        _protoArr[724] = a(
            p("type", 2),
            p("uid", 6),
            p("rank", 6)
        );
        _protoArr[725] = a(
            p("type", 2),
            p("rank", 6)
        );
        _protoArr[726] = a(
            p( "type", 2),
            p( "uid", 6)
        );
        _protoArr[727] = a(
            p( "type", 2)
        );

        _protoArr[728] = a(
            p("type", 2),
            p("count", 2, a(
                p("heroid", 6)
                )
            )
        );
        _protoArr[729] = a(
            p("type", 2),
            p("count", 2, a(
                p("heroid", 6)
                )
            )
        );
        _protoArr[730] = a(
            p("type", 2)
        );
        _protoArr[731] = a(
            p("type", 2)
        );
        _protoArr[732] = a(
            p("type", 2)
        );
        _protoArr[733] = a(
            p("type", 2)
        );
        _protoArr[734] = a(
            p("type", 2)
        );
        _protoArr[735] = a(
            p("type", 2)
        );
        _protoArr[736] = a(
            p("type", 2)
        );
        // Written across two lines, but still an a() call with no arguments, so 737 maps to a
        // zero-length array just like 2.
        _protoArr[737] = a(
        );
        _protoArr[738] = a(
            p("type", 2)
        );
        // Same three-level shape as 723, but only type comes before the group, so heroLv is at
        // result[1].list[7].list[1]. Its rank child has type 2, while 723's has type 6.
        _protoArr[739] = a(
            p("type", 2),
            p("count", 2, a(
                p("uid", 6),
                p("role_id", 2),
                p("rank", 2),
                p("face", 4),
                p("name", 7),
                p("lv", 2),
                p("power", 6),
                p("heroCount", 2, a(
                    p("heroID", 6),
                    p("heroLv", 2)
                    )
                )
                )
            )
        );
        _protoArr[740] = a(
            p("type", 2)
        );
        // The group element has ten plain leaves. The names ending in 1 and 2 are ordinary fields,
        // not nested groups.
        _protoArr[741] = a(
            p("type", 2),
            p("count", 2, a(
                p("uid1", 6),
                p("lv1", 2),
                p("face1", 4),
                p("name1", 7),
                p("uid2", 6),
                p("lv2", 2),
                p("face2", 4),
                p("name2", 7),
                p("rank1", 6),
                p("rank2", 6)
                )
            )
        );
        _protoArr[742] = a(
            p("type", 2)
        );
        _protoArr[743] = a(
            p("type", 2)
        );
        _protoArr[744] = a();
        _protoArr[745] = a(
            p("type", 2)
        );
        _protoArr[746] = a(
            p("type", 2),
            p("hasnew", 2)
        );

        _protoArr[751] = a(
            p("shopid", 2)
        );
        // buy_state is declared with type 1, a code not used by the neighbouring shop entries. It
        // is stored as written, like any other code.
        _protoArr[752] = a(
            p("shopid", 2),
            p("refresh_num", 2),
            p("count", 2, a(
                p("id", 6),
                p("buy_state", 1)
                )
            )
        );
        _protoArr[753] = a(
            p("shopid", 2),
            p("id", 6),
            p("num", 2)
        );
        _protoArr[754] = a(
            p("shopid", 2),
            p("id", 6)
        );
        _protoArr[755] = a();
        _protoArr[756] = a(
            p("shopid", 2)
        );
        _protoArr[757] = a(
            p("shopid", 2)
        );
        _protoArr[758] = a();

        _protoArr[761] = a();
        _protoArr[762] = a(
            p("count", 2, a(
                p("giftid", 4),
                p("buytime", 2)
                )
            )
        );
        _protoArr[763] = a(
            p("giftid", 4)
        );
        _protoArr[764] = a();
        _protoArr[765] = a();

        _protoArr[781] = a();
        _protoArr[782] = a(
            p("count", 2, a(
                p("pos_id", 2),
                p("hero_id", 6),
                p("start_time", 6),
                p("end_time", 6)
                )
            )
        );
        _protoArr[783] = a(
            p("pos_id", 2),
            p("hero_id", 6)
        );
        _protoArr[784] = a();
        _protoArr[785] = a(
            p("hero_id", 6)
        );
        _protoArr[786] = a(
            p("pos_id", 2)
        );
        _protoArr[787] = a(
            p("pos_id", 2)
        );

        //PVP
        _protoArr[801] = a(
            p("mapid", 6),
            p("x", 4),
            p("y", 4)
        );
        _protoArr[802] = a(
            p("mapid", 6),
            p("x", 4),
            p("y", 4)
        );
        // The group element has twelve children, with lv as type 4, while 811 and most other lv
        // fields nearby are type 2.
        _protoArr[803] = a(
            p("count", 2, a(
                p("uid", 6),
                p("signid", 2),
                p("wing_id", 4),
                p("name", 7),
                p("lv", 4),
                p("vip", 2),
                p("roleid", 2),
                p("face_id", 4),
                p("gun1", 6),
                p("gun2", 6),
                p("x", 4),
                p("y", 4)
                )
            )
        );
        _protoArr[804] = a(
            p("x", 4),
            p("y", 4)
        );
        _protoArr[806] = a(
            p("uid", 6),
            p("x", 4),
            p("y", 4)
        );
        _protoArr[807] = a(
            p("mapid", 6)
        );
        _protoArr[809] = a(
            p("uid", 6)
        );
        _protoArr[810] = a();
        _protoArr[811] = a(
            p("uid", 6),
            p("newlv", 2)
        );
        _protoArr[812] = a(
            p("uid", 6),
            p("sign_id", 2),
            p("wing_id", 4),
            p("name", 7),
            p("vip", 2),
            p("gun_id", 6),
            p("pao_id", 6),
            p("face_id", 4)
        );

        //尊号
        _protoArr[901] = a(
            p("cur_sign", 2),
            p("count", 2, a(
                p("sign_id", 2)
                )
            )
        );
        _protoArr[902] = a();
        _protoArr[903] = a(
            p("sign_id", 2)
        );
        _protoArr[904] = a(
            p("sign_id", 2)
        );
        _protoArr[905] = a();
        _protoArr[906] = a(
            p("uid", 6),
            p("sign_id", 2)
        );

        _protoArr[951] = a();
        // Two sibling groups: skill_count, whose elements have two children, and cskill_count,
        // whose elements have one.
        _protoArr[952] = a(
            p("skill_count", 2, a(
                p("skill_id", 6),
                p("skill_lv", 2)
                )
            ),
            p("cskill_count", 2, a(
                p("cskill_id", 6)
                )
            )
        );
        _protoArr[953] = a(
            p("count", 2, a(
                p("skillid", 6)
                )
            )
        );
        _protoArr[955] = a();
        _protoArr[956] = a (
            p("count", 2, a(
                p("skillid", 6)
                )
            )
        );
        _protoArr[958] = a(
            p("skillid", 6)
        );
        _protoArr[959] = a(
            p("skillid", 6),
            p("lv", 2)
        );
        _protoArr[962] = a();
        _protoArr[963] = a(
            p("skillid", 6)
        );
        _protoArr[964] = a(
            p("skillid", 6)
        );
        _protoArr[965] = a();
        _protoArr[966] = a(
            p("skillid1", 6),
            p("skillid2", 6)
        );
        _protoArr[967] = a(
            p("skillid1", 6),
            p("skillid2", 6)
        );
        _protoArr[968] = a();

        _protoArr[1001] = a();
        _protoArr[1002] = a(
            p("count", 2, a(
                p("id", 2),
                p("lv", 2),
                p("star", 2),
                p("star_exp", 4),
                p("sock1", 6),
                p("sock2", 6),
                p("sock3", 6),
                p("sock4", 6)
                )
            )
        );
        _protoArr[1003] = a(
            p("id", 2)
        );
        _protoArr[1004] = a(
            p("id", 2),
            p("lv", 2)
        );
        _protoArr[1005] = a();
        _protoArr[1006] = a(
            p("equip_id", 2),
            p("sock_id", 2),
            p("good_id", 6)
        );
        _protoArr[1007] = a(
            p("id", 2),
            p("sockt1", 6),
            p("sockt2", 6),
            p("sockt3", 6),
            p("sockt4", 6)
        );
        _protoArr[1008] = a();
        _protoArr[1009] = a(
            p("equip_id", 2),
            p("sock_id", 2)
        );
        _protoArr[1010] = a(
            p("id", 2),
            p("sock1", 6),
            p("sock2", 6),
            p("sock3", 6),
            p("sock4", 6)
        );
        _protoArr[1011] = a();
        _protoArr[1012] = a(
            p("ID", 2)
        );
        _protoArr[1013] = a(
            p("ID", 2)
        );
        _protoArr[1014] = a();
        _protoArr[1015] = a(
            p("equip_id", 2),
            p("type", 2),
            p("num", 2)
        );
        _protoArr[1016] = a(
            p("equip_id", 2),
            p("new_star", 2),
            p("new_star_exp", 4)
        );
        _protoArr[1017] = a();
        _protoArr[1018] = a(
            p("id", 2)
        );
        _protoArr[1019] = a(
            p("equip_id", 2)
        );

        //庇护Boss
        _protoArr[1051] = a(
            p("hp", 6)
        );
        // The inner a() is closed inside the p() call on the same line, which changes nothing. The
        // children are time and mon_id, and mon_id has type 6 here while 1054 and 1059 declare it
        // as 4.
        _protoArr[1052] = a(
            p("pos", 2),
            p("game_time", 4),
            p("count", 2, a(
                p("time", 4),
                p("mon_id", 6))
            )
        );
        _protoArr[1053] = a(
            p("posid", 2),
            p("uid", 6),
            p("hp", 6),
            p("x", 4),
            p("y", 4)
        );
        _protoArr[1054] = a(
            p("pos", 2),
            p("mon_id", 4),
            p("baseid", 6)
        );
        _protoArr[1055] = a(
            p("posid", 2),
            p("x", 4),
            p("y", 4)
        );
        _protoArr[1056] = a(
            p("x", 4),
            p("y", 4)
        );
        _protoArr[1057] = a(
           p("id", 4),
           p("index", 4)
        );
        // Same children as 1060 below, but the group node is type 4 here and 2 in 1060; otherwise
        // the two layouts match.
        _protoArr[1058] = a(
            p("count", 4, a(
                p("mon_id", 4),
                p("dmg", 6)
                )
            )
        );
        _protoArr[1059] = a(
            p("mon_id", 4)
        );
        _protoArr[1060] = a(
            p("count", 2, a(
                p("mon_id", 4),
                p("dmg", 6)
                )
            )
        );
        _protoArr[1061] = a(
            p("posid", 2),
            p("mon_id", 4)
        );
        _protoArr[1062] = a(
            p("skillid", 6)
        );
        _protoArr[1063] = a(
            p("mon_id", 4)
        );
        _protoArr[1064] = a(
            p("hp", 2)
        );
        _protoArr[1065] = a(
            p("posid", 2),
            p("skillid", 6)
        );
        _protoArr[1066] = a(
            p("wave", 2)
        );
        _protoArr[1067] = a(
            p("count", 2, a(
                p("pos", 2),
                p("sumkill", 4),
                p("smsumkill", 4)
                )
            ),
            p("rewardCount", 2, a(
                p("type", 2),
                p("id", 6),
                p("num", 6)
                )
            )
        );
        _protoArr[1068] = a(
            p("pos", 2),
            p("mon_id", 4),
            p("baseid", 6),
            p("index", 4)
        );
        _protoArr[1069] = a(
            p("hp", 6)
        );
        _protoArr[1070] = a(
            p("pos", 2),
            p("hp", 6)
        );
        // 1418, 1420 and several 3V3 entries below repeat the single uid leaf of type 6.
        _protoArr[1071] = a(
            p("count", 2, a(
                p("pos", 2),
                p("sumkill", 4),
                p("sumsmkill", 4)
                )
            )
        );
        _protoArr[1072] = a(
            p("pos_id", 4),
            p("relive_time", 4)
        );
        _protoArr[1073] = a(
            p("pos", 2)
        );
        _protoArr[1075] = a(
           p("boss_id", 4)
        );
        _protoArr[1076] = a(
            p("boss_id", 4),
            p("pos", 2)
        );
        _protoArr[1077] = a(
            p("boss_id", 4),
            p("pos_id", 2)
        );
        _protoArr[1078] = a();
        _protoArr[1079] = a(
            p("pos_id", 2)
        );
        _protoArr[1080] = a(
            p("pos", 2)
        );

        //组队
        _protoArr[1101] = a(
            p("type", 2),
            p("step", 2),
            p("lv", 2),
            p("name", 7),
            p("password", 7)
        );
        _protoArr[1102] = a(
            p("type", 2),
            p("step", 2),
            p("teamid", 4),
            p("lv", 2),
            p("name", 7)
        );
        _protoArr[1103] = a();
        _protoArr[1104] = a(
            p("count", 2, a(
                p("type", 2),
                p("step", 2),
                p("teamid", 4),
                p("ownerid", 6),
                p("name", 7),
                p("lv", 2),
                p("face_id", 4),
                p("member_num", 2),
                p("password", 7),
                p("team_lv", 2),
                p("team_name", 7),
                p("state", 2)
                )
            )
        );
        _protoArr[1105] = a(
            p("teamid", 4)
        );
        _protoArr[1106] = a(
            p("teamid", 4),
            p("type", 2),
            p("step", 2)
        );
        _protoArr[1107] = a(
            p("type", 2),
            p("step", 2),
            p("count", 2, a(
                p("pos", 2),
                p("rtype", 2),
                p("heroid", 6),
                p("role_id", 2),
                p("name", 7),
                p("lv", 2),
                p("power", 6),
                p("state", 2)
                )
            )
        );
        _protoArr[1108] = a(
            p("teamid", 4)
        );
        _protoArr[1109] = a(
            p("reason", 2)
        );
        _protoArr[1110] = a();
        _protoArr[1111] = a();
        _protoArr[1112] = a(
            p("state", 2)
        );
        _protoArr[1113] = a(
            p("uid", 6),
            p("state", 2)
        );
        _protoArr[1114] = a();
        _protoArr[1115] = a();
        _protoArr[1116] = a();
        _protoArr[1117] = a(
            p("uid", 6)
        );
        _protoArr[1118] = a(
            p("uid", 6)
        );
        _protoArr[1119] = a();
        _protoArr[1120] = a();

        _protoArr[1121] = a(
            p("pass", 7)
        );
        _protoArr[1122] = a();
        _protoArr[1123] = a();
        _protoArr[1124] = a(
            p("type", 2),
            p("step", 2)
        );
        _protoArr[1125] = a(
            p("type", 2),
            p("step", 2)
        );
        _protoArr[1126] = a();
        _protoArr[1127] = a(
            p("team_id", 4)
        );
        _protoArr[1130] = a();
        _protoArr[1131] = a();
        _protoArr[1132] = a(
            p("name", 7)
        );
        _protoArr[1133] = a(
            p("team_id", 4),
            p("name", 7)
        );
        _protoArr[1134] = a();
        _protoArr[1135] = a(
            p("tid", 6)
        );
        _protoArr[1136] = a(
            p("owner_id", 6)
        );
        _protoArr[1137] = a();

        _protoArr[1151] = a(
            p("count", 2, a(
                p("heroid", 6)
                )
            )
        );
        _protoArr[1152] = a(
            p("pos", 2),
            p("TID", 6)
        );
        _protoArr[1153] = a();
        _protoArr[1154] = a(
            p("uid", 6)
        );

        _protoArr[1155] = a(
            p("x", 4),
            p("y", 4),
            p("dir", 4)
        );
        _protoArr[1156] = a(
            p("x", 4),
            p("y", 4),
            p("dir", 4)
        );
        _protoArr[1157] = a(
            p("skilid", 6)
        );
        _protoArr[1158] = a(
            p("skillid", 6)
        );
        _protoArr[1159] = a(
            p("dmg", 4)
        );
        _protoArr[1160] = a(
            p("hurt", 4)
        );
        _protoArr[1161] = a(
            p("heroid", 6),
            p("dmg", 4)
        );
        _protoArr[1162] = a(
            p("heroid", 6),
            p("hurt", 4)
        );
        _protoArr[1163] = a();
        _protoArr[1164] = a(
           p("hero_id", 6)
        );
        _protoArr[1165] = a(
            p("lose_score", 2)
        );
        _protoArr[1166] = a(
            p("win_score", 2)
        );
        _protoArr[1167] = a();
        _protoArr[1168] = a(
            p("heal", 4)
        );
        _protoArr[1169] = a(
            p("heal", 4)
        );
        _protoArr[1179] = a(
            p("heal", 4)
        );
        _protoArr[1180] = a(
            p("hero_id", 6),
            p("heal", 4)
        );
        _protoArr[1181] = a(
            p("hero_id", 6),
            p("heal", 4)
        );
        _protoArr[1182] = a(
            p("hero_id", 6),
            p("heal", 4)
        );
        _protoArr[1183] = a();
        _protoArr[1184] = a();
        _protoArr[1185] = a();
        _protoArr[1186] = a();
        _protoArr[1187] = a(
            p("score", 4),
            p("reward_time", 2)
        );
        _protoArr[1188] = a(
            p("power_rate", 4)
        );
        _protoArr[1189] = a(
            p("result", 2)
        );

        _protoArr[1201] = a();
        _protoArr[1202] = a(
            p("count", 2, a(
                p("gift_id", 4),
                p("state", 2)
                )
            )
        );
        _protoArr[1203] = a(
            p("gift_id", 4)
        );
        _protoArr[1204] = a();
        _protoArr[1205] = a();

        _protoArr[1251] = a(
            p("type", 2)
        );
        _protoArr[1252] = a(
            p("type", 2),
            p("count", 2, a(
                p("uid", 6),
                p("roleid", 2),
                p("value", 6),
                p("rank", 2),
                p("face", 4),
                p("name", 7),
                p("lv", 2),
                p("power", 6)
                )
            )
        );

        _protoArr[1271] = a();
        _protoArr[1272] = a(
            p("cur_id", 4),
            p("count", 2, a(
                p("id", 4),
                p("base_id", 4),
                p("lv", 2),
                p("grow", 4),
                p("hp", 4),
                p("att", 4),
                p("def", 4),
                p("skillcount", 2, a(
                    p("skillType", 2),
                    p("skillid", 6)
                    )
                ),
                p("attr_count", 2, a(
                    p("attr_type", 2),
                    p("attr_val", 4)
                    )
                )
                )
            )
        );
        _protoArr[1273] = a(
            p("id", 4)
        );
        _protoArr[1274] = a(
            p("cur_id", 4)
        );
        // Matches one element of the group in 1272, laid out at top level, except that attr_value
        // replaces attr_val in its attr_count group.
        _protoArr[1275] = a(
            p("id", 4),
            p("base_id", 4),
            p("lv", 2),
            p("grow", 4),
            p("hp", 4),
            p("att", 4),
            p("def", 4),
            p("skillcount", 2, a(
                p("skillType", 2),
                p("skillid", 6)
                )
            ),
            p("attr_count", 2, a(
                p("attr_type", 2),
                p("attr_value", 4)
                )
            )
        );
        _protoArr[1276] = a(
            p("id", 4)
        );
        _protoArr[1277] = a();
        _protoArr[1278] = a(
            p("id", 4),
            p("attr_count", 2, a(
                p("attr_type", 2),
                p("attr_value", 4)
                )
            )
        );
        _protoArr[1279] = a(
            p("id", 4)
        );
        _protoArr[1280] = a(
            p("id", 4)
        );
        _protoArr[1281] = a();
        _protoArr[1282] = a(
            p("id", 4)
        );
        _protoArr[1283] = a(
            p("id", 4)
        );
        _protoArr[1284] = a();

        _protoArr[1351] = a();
        // A cur_id leaf, then a group node of type 4 whose elements have three children each.
        _protoArr[1352] = a(
            p("cur_id", 4),
            p("count", 4, a(
                p("id", 4),
                p("star", 2),
                p("star_exp", 4)
                )
            )
        );
        _protoArr[1353] = a(
            p("id", 4)
        );
        _protoArr[1354] = a(
            p("id", 4)
        );
        _protoArr[1355] = a();
        _protoArr[1356] = a(
            p("id", 4),
            p("num", 2)
        );
        _protoArr[1357] = a(
            p("id", 4),
            p("count", 2, a(
                p("star", 2),
                p("star_exp", 4),
                p("is_crit", 2)
                )
            )
        );
        _protoArr[1358] = a();
        _protoArr[1359] = a(
            p("id", 4)
        );
        _protoArr[1360] = a(
            p("id", 4)
        );
        _protoArr[1361] = a();
        _protoArr[1362] = a(
            p("id", 2)
        );
        _protoArr[1363] = a(
            p("id", 2),
            p("value", 4)
        );
        _protoArr[1364] = a();
        _protoArr[1365] = a();
        _protoArr[1366] = a(
            p("cur_stage", 2),
            p("count", 2, a(
                p("id", 2),
                p("value", 4)
                )
            )
        );
        _protoArr[1367] = a(
            p("id", 2),
            p("value", 4)
        );
        _protoArr[1368] = a(
            p("method", 2)
        );
        _protoArr[1369] = a();

        _protoArr[1381] = a(
            p("type", 2),
            p("index", 4)
        );
        // Three leaves, then a group of type 4 at index 3 with five children per element; 1390
        // below repeats that element layout under a type 2 group with no leaves before it.
        _protoArr[1382] = a(
            p("type", 2),
            p("total_page", 4),
            p("index", 4),
            p("count", 4, a(
                p("id", 6),
                p("goodid", 6),
                p("num", 4),
                p("single_price", 4),
                p("end_time", 6)
                )
            )
        );
        _protoArr[1383] = a(
            p("id", 6)
        );
        _protoArr[1384] = a(
            p("id", 6)
        );
        _protoArr[1385] = a();
        _protoArr[1386] = a(
            p("goodid", 6),
            p("num", 4),
            p("single_price", 4)
        );
        _protoArr[1387] = a();
        _protoArr[1388] = a();
        _protoArr[1389] = a();
        _protoArr[1390] = a(
            p("count", 2, a(
                p("id", 6),
                p("goodid", 6),
                p("num", 4),
                p("single_price", 4),
                p("end_time", 6)
                )
            )
        );
        _protoArr[1391] = a(
            p("id", 6)
        );
        _protoArr[1392] = a();
        _protoArr[1393] = a();

        _protoArr[1401] = a(
            p("x", 4),
            p("y", 4)
        );
        _protoArr[1402] = a();
        _protoArr[1403] = a(
            p("uid", 6),
            p("hp", 6),
            p("x", 4),
            p("y", 4)
        );
        _protoArr[1404] = a(
            p("pos_id", 2),
            p("mon_id", 4),
            p("base_id", 6)
        );
        _protoArr[1405] = a(
            p("x", 4),
            p("y", 4)
        );
        _protoArr[1406] = a(
            p("uid", 6),
            p("x", 4),
            p("y", 4)
        );
        _protoArr[1407] = a(
            p("monid", 4),
            p("uid", 6)
        );
        _protoArr[1408] = a(
            p("monid", 4)
        );
        _protoArr[1409] = a(
            p("uid", 6),
            p("monid", 4)
        );
        _protoArr[1410] = a(
            p("count", 2, a(
                p("mon_id", 4),
                p("dmg", 4)
                )
            )
        );
        _protoArr[1411] = a(
            p("count", 2, a(
                p("mon_id", 4),
                p("dmg", 4)
                )
            )
        );
        _protoArr[1412] = a(
            p("skillid", 6)
        );
        _protoArr[1413] = a(
            p("uid", 6),
            p("skillid", 6)
        );
        _protoArr[1414] = a(
            p("hurt", 6)
        );
        _protoArr[1415] = a(
            p("uid", 6),
            p("hurt", 6)
        );
        _protoArr[1416] = a(
            p("uid", 6),
            p("addhp", 6)
        );
        _protoArr[1417] = a(
            p("uid", 6),
            p("addhp", 6)
        );
        _protoArr[1418] = a(
            p("uid", 6)
        );
        _protoArr[1419] = a();
        _protoArr[1420] = a(
            p("uid", 6)
        );
        // The group here is named rewards. The closing parentheses nest a() inside p() inside a(),
        // so result[1].list holds type, id and num.
        _protoArr[1421] = a(
            p("res", 2),
            p("rewards", 2, a(
                p("type", 2),
                p("id", 6),
                p("num", 6)))
        );
        _protoArr[1422] = a(
            p("count", 2, a(
                p("monid", 6)))
        );

        //公会
        _protoArr[1441] = a();
        _protoArr[1442] = a(
            p("count", 2, a(
                p("id", 4),
                p("name", 7),
                p("lv", 2),
                p("num", 2),
                p("leader_id", 6),
                p("leader", 7),
                p("notice", 8),
                p("applyed", 2)
            ))
        );
        _protoArr[1443] = a(
            p("guild_id", 4)
        );
        _protoArr[1444] = a();
        _protoArr[1445] = a();
        _protoArr[1446] = a(
            p("guild_id", 4)
        );
        _protoArr[1447] = a();
        _protoArr[1448] = a(
            p("id", 4),
            p("name", 7),
            p("lv", 2),
            p("leader", 7),
            p("master", 7),
            p("notice", 8),
            p("num", 2),
            p("resource", 6),
            p("my_contrib", 6)
        );
        _protoArr[1449] = a();
        _protoArr[1450] = a();
        _protoArr[1451] = a(
            p("count", 2, a(
                p("id", 6),
                p("type", 2),
                p("role_id", 2),
                p("lv", 2),
                p("name", 7),
                p("power", 6),
                p("contribute", 6),
                p("online_state", 2)
            ))
        );
        _protoArr[1452] = a(
            p("uid", 6)
        );
        _protoArr[1453] = a();
        _protoArr[1454] = a(
            p("count", 2, a(
                p("id", 6),
                p("role_id", 2),
                p("name", 7),
                p("lv", 2),
                p("power", 6)
            ))
        );
        _protoArr[1455] = a();
        _protoArr[1456] = a(
            p("uid", 6)
        );
        _protoArr[1457] = a(
            p("uid", 6),
            p("type", 2)
        );
        _protoArr[1458] = a(
            p("uid", 6),
            p("type", 2)
        );
        _protoArr[1459] = a();
        _protoArr[1460] = a(
            p("uid", 6)
        );
        _protoArr[1461] = a(
            p("uid", 6)
        );
        _protoArr[1462] = a(
            p("name", 7),
            p("notice", 8)
        );
        _protoArr[1463] = a(
            p("guild_id", 4)
        );
        _protoArr[1464] = a();
        _protoArr[1465] = a(
            p("uid", 6)
        );
        _protoArr[1466] = a(
            p("uid", 6)
        );
        _protoArr[1467] = a();
        _protoArr[1468] = a();
        _protoArr[1469] = a();
        _protoArr[1470] = a();
        _protoArr[1471] = a();
        _protoArr[1472] = a(
            p("notice", 8)
        );
        _protoArr[1473] = a();
        _protoArr[1474] = a();

        //3V3
        _protoArr[1501] = a(
            p("time_remain", 4)
        );
        _protoArr[1502] = a();
        _protoArr[1503] = a();
        _protoArr[1504] = a();
        _protoArr[1505] = a(
            p("count", 2, a(
                p("side", 2),
                p("uid", 6)))
        );
        _protoArr[1506] = a(
            p("side", 2),
            p("uid", 6)
        );
        _protoArr[1507] = a(
            p("side", 2),
            p("uid", 6)
        );
        _protoArr[1509] = a();
        _protoArr[1510] = a(
            p("count", 2, a(
                p("uid", 6),
                p("state", 2),
                p("cube_state", 2),
                p("buff_id", 4),
                p("hp", 4),
                p("x", 4),
                p("y", 4),
                p("dir", 4)))
        );
        _protoArr[1511] = a(
            p("x", 4),
            p("y", 4),
            p("dir", 4)
        );
        _protoArr[1512] = a(
            p("uid", 6),
            p("x", 4),
            p("y", 4),
            p("dir", 4)
        );
        _protoArr[1513] = a(
            p("count", 2, a(
                p("uid", 6),
                p("dmg", 4)))
        );
        _protoArr[1514] = a(
            p("count", 2, a(
                p("uid", 6),
                p("dmg", 4)))
        );
        _protoArr[1515] = a(
            p("state", 2),
            p("target_type", 2),
            p("value", 6)
        );
        _protoArr[1516] = a(
            p("uid", 6),
            p("state", 2),
            p("target_type", 2),
            p("value", 6)
        );
        _protoArr[1517] = a();
        _protoArr[1518] = a(
            p("uid", 6)
        );
        _protoArr[1519] = a(
            p("uid", 6),
            p("x", 4),
            p("y", 4)
        );
        // count here is an ordinary leaf with list null, followed by buff_id; the name alone never
        // makes a node a group.
        _protoArr[1520] = a(
            p("count", 2),
            p("buff_id", 4)
        );
        _protoArr[1521] = a(
            p("buffid", 4)
        );
        _protoArr[1522] = a(
            p("uid", 6),
            p("buffid", 4)
        );
        _protoArr[1523] = a(
            p("uid", 6)
        );
        _protoArr[1524] = a(
            p("skillid", 6),
            p("target_type", 2),
            p("target", 6)
        );
        _protoArr[1525] = a(
            p("uid", 6),
            p("skillid", 6),
            p("target_type", 2),
            p("target", 6)
        );
        _protoArr[1526] = a();
        _protoArr[1527] = a(
            p("uid", 6)
        );
        _protoArr[1528] = a();
        _protoArr[1529] = a(
            p("uid", 6)
        );
        // The group element has four children ending in score at index 3; the heal entries just
        // below use two and three children respectively.
        _protoArr[1530] = a(
            p("count", 2, a(
                p("uid", 6),
                p("kill", 4),
                p("cube", 2),
                p("score", 4)
                )
            )
        );
        _protoArr[1531] = a();
        _protoArr[1532] =  a(
            p("count", 2, a(
                p("uid", 6),
                p("heal", 4)
                )
            )
        );
        _protoArr[1533] = a(
            p("count", 2, a(
                p("uid", 6),
                p("heal", 4),
                p("hp", 4)
                )
            )
        );

        //VIP模块
        _protoArr[1601] = a(
            p("vip_lv", 2),
            p("vip_exp", 4)
        );
        _protoArr[1602] = a();
        _protoArr[1603] = a(
            p("can_get" , 2)
        );
        _protoArr[1604] = a();
        _protoArr[1605] = a();
        _protoArr[1606] = a(
            p("count", 2, a(
                p("type", 2),
                p("id", 6),
                p("num", 4)
                )
            )
        );
        _protoArr[1607] = a();
        _protoArr[1608] = a(
            p("num", 6)
        );
        _protoArr[1609] = a();
        _protoArr[1610] = a(
            p("count", 2, a(
                p("type", 2),
                p("free_num", 4),
                p("tt_num", 4),
                p("buy_num", 4)
                )
            )
        );
        _protoArr[1611] = a(
            p("type", 2),
            p("free_num", 4),
            p("tt_num", 4),
            p("buy_num", 4)
        );
        _protoArr[1612] = a();
        _protoArr[1613] = a(
            p("end_time", 6),
            p("yueka_type", 2),
            p("day_mask", 2)
        );
        _protoArr[1614] = a();
        _protoArr[1615] = a(
            p("count", 2, a(
                p("type", 2),
                p("id", 6),
                p("num", 6)
                )
            )
        );
        _protoArr[1616] = a();

        //httpApi
        _protoArr[2001] = a(
            p("uid", 6)
        );
        // Flat layout of 22 leaves, from id at index 0 to is_white at 21. Several fields repeat
        // names from 102 but with different codes, such as lv at 4 and lilian at 6.
        _protoArr[2002] = a(
            p("id", 6),
            p("account", 7),
            p("name", 7),
            p("lv", 4),
            p("exp", 6),
            p("vip", 2),
            p("vip_exp", 4),
            p("pink", 6),
            p("rmb", 6),
            p("gold", 6),
            p("lilian", 6),
            p("honor", 6),
            p("power", 6),
            p("hero_point", 4),
            p("last_login_time", 6),
            p("last_online", 6),
            p("creat_time", 6),
            p("type", 2),
            p("last_ip", 6),
            p("shut_up", 6),
            p("ban", 6),
            p("is_white", 2)
        );
        _protoArr[2003] = a();
        _protoArr[2004] = a(
            p("id", 6),
            p("account", 7),
            p("name", 7),
            p("lv", 2)
        );
        _protoArr[2005] = a(
            p("account", 7),
            p("amount", 4),
            p("order_id", 6),
            p("key", 7)
        );
        _protoArr[2101] = a();
        _protoArr[2102] = a(
            p("server_state", 2),
            p("online_num", 4),
            p("online_ip", 4),
            p("total_player", 6)
        );
        _protoArr[2103] = a();
        _protoArr[2104] = a();
        _protoArr[2105] = a(
            p("state", 2)
        );
        _protoArr[2106] = a(
            p("state", 2),
            p("open_time", 6)
        );
        _protoArr[2107] = a();
        _protoArr[2108] = a(
            p("time", 6)
        );

        //GMCmd
        _protoArr[2201] = a(
            p("uid", 4),
            p("gmlv", 2)
        );
        // uid has type 6 here, while 2201 just above gives uid type 4; each entry keeps its own
        // code.
        _protoArr[2202] = a(
            p("uid", 6),
            p("name", 7)
        );
        _protoArr[2203] = a(
            p("uid", 6),
            p("time", 6)
        );
        _protoArr[2204] = a(
            p("uid", 6),
            p("time", 6)
        );
        _protoArr[2205] = a(
            p("uid", 6),
            p("white", 2)
        );

        //GM Email
        _protoArr[2301] = a(
            p("mailid", 6),
            p("from", 7),
            p("title", 7),
            p("content", 8),
            p("count", 2)
        );
        // Four leaves whose names atp1 and atp2 are kept as written; 2301 just above ends in count
        // as a type 2 leaf, not a group.
        _protoArr[2302] = a(
            p("mailid", 6),
            p("attype", 2),
            p("atp1", 6),
            p("atp2", 6)
        );
        _protoArr[2303] = a(
            p("uid", 6),
            p("mailid", 6)
        );
        _protoArr[2304] = a(
            p("uid", 6),
            p("mailid", 6),
            p("time", 6),
            p("days", 2)
        );

        //channel
        _protoArr[2401] = a(
            p("acc", 7)
        );
        _protoArr[2402] = a(
            p("name", 7)
        );
        _protoArr[2403] = a(
            p("uid", 6)
        );
    }

    /// <summary>
    /// Returns the params array itself, without copying. With arguments, the compiler builds the
    /// array in source order, so each layout keeps exactly the order written in the table. With no
    /// arguments the result is a zero-length array.
    /// </summary>
    private static PPA[] a(params PPA[] plist)
    {
        return plist;
    }

    /// <summary>
    /// Builds a leaf node; list stays null.
    /// </summary>
    private static PPA p(string name, int type)
    {
        return new PPA(name, type);
    }

    /// <summary>
    /// Builds a group node around a child array made by a(). That array may itself contain group
    /// nodes, which is how 723 and 739 reach three levels.
    /// </summary>
    private static PPA p(string name, int type, PPA[] list)
    {
        return new PPA(name, type, list);
    }

    /// <summary>
    /// Looks the id up in the table filled by the static constructor and returns the stored array
    /// directly. A caller that changes an element, or a node's name, type or list, changes what
    /// every later caller sees for that id. Example: getProtoStruct(6) gives a one-node array,
    /// getProtoStruct(2) a zero-length array, and getProtoStruct(13) null.
    /// </summary>
    public static PPA[] getProtoStruct(uint protoID)
    {
        // Clears the shared field before the lookup. TryGetValue also writes null to its out
        // argument when the key is missing, so an unregistered id ends in a null return.
        _tmpPPA = null;

        // The bool result is discarded; a miss shows only as the null left in _tmpPPA.
        _protoArr.TryGetValue(protoID, out _tmpPPA);

        // Returns whatever the lookup wrote, read back from the shared static field rather than
        // from a local.
        return _tmpPPA;
    }

    /// <summary>
    /// Static holder used as the out target of the lookup. Every call shares it, so between calls
    /// it holds the result of the most recent lookup; getProtoStruct is the only member that reads
    /// it.
    /// </summary>
    private static PPA[] _tmpPPA;
}
