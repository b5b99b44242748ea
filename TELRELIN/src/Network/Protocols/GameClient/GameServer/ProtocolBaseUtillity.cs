/*
 * Turns a byte buffer into a typed message object. It reads the protocol ID with
 * ProtocolBase.UnpackProtocolID, switches on that ID to pick one concrete message class, and
 * creates a fresh instance of that class. It then calls Unpack on that instance with the same
 * buffer and returns it typed as ProtocolBase. The class holds no fields, so calls share no state
 * and each call hands back its own new object. The steps must run in order: read the ID,
 * construct, unpack, return. Nothing here catches exceptions, so any exception thrown while the ID
 * is read or the object is unpacked goes straight to the caller.
 */
using TELRELIN.Network.Protocols.LogServer;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// Maps each ProtocolID to its concrete message class so received bytes can be turned into a
    /// typed object. Every message type that can arrive must have a case here, or it falls through
    /// to the empty base message at the end.
    /// </summary>
    static public class ProtocolBaseUtillity
    {
        /// <summary>
        /// Returns the concrete message as a ProtocolBase, so callers must test or cast to the
        /// expected type before reading fields. An unknown ID never yields null; it yields a plain
        /// ProtocolBase on which Unpack was never called.
        /// </summary>
        static public ProtocolBase CreateProtocolByBinary(byte[] binary)
        {
            // Only the ID is read first; the same whole buffer is then passed to Unpack, so each
            // class's Unpack must expect the header bytes that UnpackProtocolID also reads. C#
            // rejects two case labels with the same constant, so each ID picks at most one class.
            switch (ProtocolBase.UnpackProtocolID(binary))
            {
                // Each case has its own braces, so the local p can be declared again in every case
                // with a different type. The class built must be the one whose layout matches the
                // ID; pairing an ID with the wrong class would read the bytes with the wrong field
                // layout.
                case (ProtocolID.DB_ACTIVITY_DATA):
                    {
                        // A new DB_ACTIVITY_DATA is made on each call that reaches this case. Two
                        // buffers with the same ID therefore never share one object, and a later
                        // call cannot change a result the caller already holds.
                        DB_ACTIVITY_DATA p = new DB_ACTIVITY_DATA();
                        // p is declared with its concrete type, so this call binds to
                        // DB_ACTIVITY_DATA's own Unpack even if that method hides the base one
                        // instead of overriding it. With a ProtocolBase-typed variable, a hidden
                        // Unpack would be skipped in favor of the base version.
                        p.Unpack(binary);
                        // The return leaves the case and ends the method in one step, which C#
                        // needs in place of break, and no path runs from this block into the next
                        // case. Nothing surrounds Unpack with try or catch, so if Unpack throws,
                        // this line is never reached and no object is returned.
                        return p;
                    }
                // Trace: a buffer whose ID reads as ProtocolID.DB_SETPOINT_DATA comes here. A
                // DB_SETPOINT_DATA is built and filled from that buffer, and a caller's test `msg
                // is DB_SETPOINT_DATA` on the result is true.
                case (ProtocolID.DB_SETPOINT_DATA):
                    {
                        DB_SETPOINT_DATA p = new DB_SETPOINT_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                // DB_AWARDSETPOINT_DATA has its own ID and its own class, apart from
                // DB_SETPOINT_DATA above. A word shared by two names says nothing about a shared
                // layout, and each buffer is read only by its own class's Unpack.
                case (ProtocolID.DB_AWARDSETPOINT_DATA):
                    {
                        DB_AWARDSETPOINT_DATA p = new DB_AWARDSETPOINT_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                // The case labels are constants, so their order in this switch has no effect on
                // which block runs. Only the ID value picks a block, and a new case can go
                // anywhere without changing how the others match.
                case (ProtocolID.DB_ACTIVITY_PURCHASE_DATA):
                    {
                        DB_ACTIVITY_PURCHASE_DATA p = new DB_ACTIVITY_PURCHASE_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                // M2C_ACTIVITYLOG_DATA is built exactly like the DB_ types before it. The switch
                // treats DB_ names and prefixed names alike and builds and unpacks whichever class
                // the ID names.
                case (ProtocolID.M2C_ACTIVITYLOG_DATA):
                    {
                        M2C_ACTIVITYLOG_DATA p = new M2C_ACTIVITYLOG_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_GetActivity and the M2C_GetActivity case after it are separate IDs with
                // separate classes. The switch does not look at the prefix, so a caller expecting
                // one of them must test for that exact type.
                case (ProtocolID.C2M_GetActivity):
                    {
                        C2M_GetActivity p = new C2M_GetActivity();
                        p.Unpack(binary);
                        return p;
                    }
                // Trace: an M2C_GetActivity ID builds an M2C_GetActivity here, so `msg is
                // C2M_GetActivity` on that result is false, even though the two names differ only
                // in their prefix.
                case (ProtocolID.M2C_GetActivity):
                    {
                        M2C_GetActivity p = new M2C_GetActivity();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_GetSetPointActivity gets a new object of its own class. Nothing built by an
                // earlier call, such as a C2M_GetActivity, is reused or updated.
                case (ProtocolID.C2M_GetSetPointActivity):
                    {
                        C2M_GetSetPointActivity p = new C2M_GetSetPointActivity();
                        p.Unpack(binary);
                        return p;
                    }
                // M2C_GetSetPointActivity has its own case. A ProtocolID member added without a
                // matching case here would skip every block and end at the plain ProtocolBase
                // after the switch.
                case (ProtocolID.M2C_GetSetPointActivity):
                    {
                        M2C_GetSetPointActivity p = new M2C_GetSetPointActivity();
                        p.Unpack(binary);
                        return p;
                    }
                // M2C_DBAwardSetPoint and DB_AWARDSETPOINT_DATA are two IDs with two classes, and
                // this method never reads a buffer with one ID using the other class's layout.
                case (ProtocolID.M2C_DBAwardSetPoint):
                    {
                        M2C_DBAwardSetPoint p = new M2C_DBAwardSetPoint();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_GetReleaseActivityChapterReward follows the same three steps. `new` is
                // written with no arguments, so this block compiles only while the class has an
                // accessible parameterless constructor.
                case (ProtocolID.C2M_GetReleaseActivityChapterReward):
                    {
                        C2M_GetReleaseActivityChapterReward p = new C2M_GetReleaseActivityChapterReward();
                        p.Unpack(binary);
                        return p;
                    }
                // M2C_GetReleaseActivityChapterReward gets the same buffer argument that any other
                // case would get. No offset is passed, so Unpack receives only the array and must
                // find its own place in it.
                case (ProtocolID.M2C_GetReleaseActivityChapterReward):
                    {
                        M2C_GetReleaseActivityChapterReward p = new M2C_GetReleaseActivityChapterReward();
                        p.Unpack(binary);
                        return p;
                    }
                // M2C_UpdateActivityPurchase shares the ActivityPurchase stem with
                // DB_ACTIVITY_PURCHASE_DATA, but it has a separate ID and class, so the two are
                // decoded by different Unpack methods.
                case (ProtocolID.M2C_UpdateActivityPurchase):
                    {
                        M2C_UpdateActivityPurchase p = new M2C_UpdateActivityPurchase();
                        p.Unpack(binary);
                        return p;
                    }
                // Trace: a C2M_PurchaseActivityItems ID reaches this case, the object is created,
                // Unpack runs, and the result goes back typed as ProtocolBase. The caller recovers
                // the concrete type with a cast such as `(C2M_PurchaseActivityItems)msg` or with a
                // pattern test.
                case (ProtocolID.C2M_PurchaseActivityItems):
                    {
                        C2M_PurchaseActivityItems p = new C2M_PurchaseActivityItems();
                        p.Unpack(binary);
                        return p;
                    }
                // M2C_PurchaseActivityItems closes the activity cases. Its place in the list only
                // groups it with related names and has no effect on matching.
                case (ProtocolID.M2C_PurchaseActivityItems):
                    {
                        M2C_PurchaseActivityItems p = new M2C_PurchaseActivityItems();
                        p.Unpack(binary);
                        // The upcast on return hands back the very object p refers to. Whatever
                        // Unpack wrote into it is still there when the caller casts it down again.
                        return p;
                    }
                // Battle messages start here. They follow the same rule as the rest: build the
                // class that matches the ID, then unpack the full buffer into it.
                case (ProtocolID.BattleSendHero):
                    {
                        // The battle types are handled on the same footing as the activity ones.
                        // The comment above marks a grouping only, and a BattleSendHero ID is
                        // matched by its value like any other.
                        BattleSendHero p = new BattleSendHero();
                        // Unpack receives the same array reference that UnpackProtocolID just
                        // read. This method keeps no copy and no position, so if Unpack writes
                        // into the array, the caller's array shows the change.
                        p.Unpack(binary);
                        // The result is returned only after Unpack has run, so a caller never
                        // receives this BattleSendHero before its fields have been read from the
                        // buffer.
                        return p;
                    }
                // BattleSendBuff, BattleSendPassive and BattleSendPassiveSpecial each get their
                // own class. An ID is never unpacked with a sibling's layout, even when the names
                // overlap.
                case (ProtocolID.BattleSendBuff):
                    {
                        BattleSendBuff p = new BattleSendBuff();
                        p.Unpack(binary);
                        return p;
                    }
                // BattleSendPassive and BattleSendPassiveSpecial differ only by a suffix. The
                // labels are compared by value, so neither case can catch the other's ID.
                case (ProtocolID.BattleSendPassive):
                    {
                        BattleSendPassive p = new BattleSendPassive();
                        p.Unpack(binary);
                        return p;
                    }
                // Trace: a BattleSendPassiveSpecial ID builds a BattleSendPassiveSpecial. Whether
                // that object also passes a test for BattleSendPassive depends on how the two
                // classes are declared, not on this switch.
                case (ProtocolID.BattleSendPassiveSpecial):
                    {
                        BattleSendPassiveSpecial p = new BattleSendPassiveSpecial();
                        p.Unpack(binary);
                        return p;
                    }
                // BattleResultGet and BattleResultAuthData are separate IDs. This method checks
                // nothing between them, so any link between the two messages lies outside it.
                case (ProtocolID.BattleResultGet):
                    {
                        BattleResultGet p = new BattleResultGet();
                        p.Unpack(binary);
                        return p;
                    }
                // BattleResultAuthData is decoded the same way as every other ID here. This method
                // reads none of its fields after Unpack and returns it as soon as Unpack finishes.
                case (ProtocolID.BattleResultAuthData):
                    {
                        BattleResultAuthData p = new BattleResultAuthData();
                        p.Unpack(binary);
                        return p;
                    }
                // TowerBattleInfo sits among the battle types, while the tower cases come much
                // later. Grouping by comment has no effect on which case matches.
                case (ProtocolID.TowerBattleInfo):
                    {
                        TowerBattleInfo p = new TowerBattleInfo();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_UpdateLastUseParty and M2C_UpdateLastUseParty are a pair of separate
                // classes, and each needs its own case for its ID to decode.
                case (ProtocolID.C2M_UpdateLastUseParty):
                    {
                        C2M_UpdateLastUseParty p = new C2M_UpdateLastUseParty();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_UpdateLastUseParty):
                    {
                        M2C_UpdateLastUseParty p = new M2C_UpdateLastUseParty();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_BattleEnd and M2C_BattleEnd are unrelated to the M2A_TowerBattleEnd and
                // A2M_TowerBattleEnd cases further down. Matching is by exact ID, not by a shared
                // word in the names.
                case (ProtocolID.C2M_BattleEnd):
                    {
                        C2M_BattleEnd p = new C2M_BattleEnd();
                        p.Unpack(binary);
                        return p;
                    }
                // If Unpack throws for M2C_BattleEnd, the method stops here with that exception,
                // and the caller gets neither this object nor the ProtocolBase after the switch.
                case (ProtocolID.M2C_BattleEnd):
                    {
                        M2C_BattleEnd p = new M2C_BattleEnd();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_CreateBattle and M2C_CreateBattle are different IDs from
                // M2A_CreateTowerBattle and A2M_CreateTowerBattle in the tower cases, even though
                // all four names contain CreateBattle or CreateTowerBattle.
                case (ProtocolID.C2M_CreateBattle):
                    {
                        C2M_CreateBattle p = new C2M_CreateBattle();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_CreateBattle):
                    {
                        M2C_CreateBattle p = new M2C_CreateBattle();
                        p.Unpack(binary);
                        return p;
                    }
                // Trace: a C2M_CheckBattleRebirth ID builds a C2M_CheckBattleRebirth and unpacks
                // it from the full buffer. The M2C_CheckBattleRebirth case after it is a different
                // class for a different ID.
                case (ProtocolID.C2M_CheckBattleRebirth):
                    {
                        C2M_CheckBattleRebirth p = new C2M_CheckBattleRebirth();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_CheckBattleRebirth):
                    {
                        M2C_CheckBattleRebirth p = new M2C_CheckBattleRebirth();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_GetAchievementAward and M2C_GetAchievementAward use the same three-step
                // pattern. If a block's class name were changed without changing its label, this
                // ID would be read with the wrong layout, and the compiler would not object as
                // long as both types exist.
                case (ProtocolID.C2M_GetAchievementAward):
                    {
                        C2M_GetAchievementAward p = new C2M_GetAchievementAward();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_GetAchievementAward):
                    {
                        M2C_GetAchievementAward p = new M2C_GetAchievementAward();
                        p.Unpack(binary);
                        return p;
                    }
                // Trace: a C2M_RequestMate ID gives a fresh C2M_RequestMate filled by its Unpack.
                // Passing the same buffer in twice gives two distinct objects, not one shared
                // object.
                case (ProtocolID.C2M_RequestMate):
                    {
                        C2M_RequestMate p = new C2M_RequestMate();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_RequestMate):
                    {
                        M2C_RequestMate p = new M2C_RequestMate();
                        p.Unpack(binary);
                        return p;
                    }
                // Commodity and guild-currency messages follow. The three DeductGuildCurrency IDs
                // each get their own class, so a new variant needs both a new ID and a new case.
                case (ProtocolID.DB_COC_DATA):
                    {
                        // DB_COC_DATA, C2M_GetCocData and M2C_SetCocData use different verbs in
                        // their names. The switch does not pair them, so each one is just one ID
                        // mapped to one class.
                        DB_COC_DATA p = new DB_COC_DATA();
                        // If Unpack returns a value, it is discarded here. The factory uses the
                        // call only for its effect on p.
                        p.Unpack(binary);
                        return p;
                    }
                // DB_COMMODITY_DATA is a separate class from DB_SWITCH_COMMODITY_DATA in the
                // switch-commodity cases, and the words they share do not let one case catch the
                // other's ID.
                case (ProtocolID.DB_COMMODITY_DATA):
                    {
                        // `new DB_COMMODITY_DATA()` runs the parameterless constructor, and any
                        // field initializers the class has, before Unpack. Whatever they set is
                        // the starting state Unpack works on, and any field Unpack leaves alone
                        // keeps that value.
                        DB_COMMODITY_DATA p = new DB_COMMODITY_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_GetCocData):
                    {
                        C2M_GetCocData p = new C2M_GetCocData();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_SetCocData):
                    {
                        M2C_SetCocData p = new M2C_SetCocData();
                        p.Unpack(binary);
                        return p;
                    }
                // Trace: a C2M_BuyCommodity ID creates a C2M_BuyCommodity and returns it once
                // Unpack is done. The method does not inspect any field of the result.
                case (ProtocolID.C2M_BuyCommodity):
                    {
                        C2M_BuyCommodity p = new C2M_BuyCommodity();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_RefreshCommodities):
                    {
                        C2M_RefreshCommodities p = new C2M_RefreshCommodities();
                        p.Unpack(binary);
                        return p;
                    }
                // M2A_DeductGuildCurrency, A2M_DeductGuildCurrency and M2C_DeductGuildCurrency
                // share one stem but are three classes. A caller that handles all three needs
                // three type tests, because the factory returns whichever one the ID names.
                case (ProtocolID.M2A_DeductGuildCurrency):
                    {
                        M2A_DeductGuildCurrency p = new M2A_DeductGuildCurrency();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_DeductGuildCurrency):
                    {
                        A2M_DeductGuildCurrency p = new A2M_DeductGuildCurrency();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_DeductGuildCurrency):
                    {
                        M2C_DeductGuildCurrency p = new M2C_DeductGuildCurrency();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_ProduceContinueCode and M2C_ProduceContinueCode are followed by C2A_ and
                // A2C_ cases for InputContinueCode and CheckContinueCode. The switch treats the
                // C2A_ and A2C_ prefixes no differently from C2M_ and M2C_.
                case (ProtocolID.C2M_ProduceContinueCode):
                    {
                        C2M_ProduceContinueCode p = new C2M_ProduceContinueCode();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_ProduceContinueCode):
                    {
                        M2C_ProduceContinueCode p = new M2C_ProduceContinueCode();
                        p.Unpack(binary);
                        return p;
                    }
                // Trace: a C2A_InputContinueCode ID gives a C2A_InputContinueCode. Its A2C_
                // partner below is a different class, so `msg is A2C_InputContinueCode` is false
                // for this result.
                case (ProtocolID.C2A_InputContinueCode):
                    {
                        C2A_InputContinueCode p = new C2A_InputContinueCode();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2C_InputContinueCode):
                    {
                        A2C_InputContinueCode p = new A2C_InputContinueCode();
                        p.Unpack(binary);
                        return p;
                    }
                // C2A_CheckContinueCode and A2C_CheckContinueCode are distinct from the
                // InputContinueCode pair above, even though all four names end in ContinueCode.
                case (ProtocolID.C2A_CheckContinueCode):
                    {
                        C2A_CheckContinueCode p = new C2A_CheckContinueCode();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2C_CheckContinueCode):
                    {
                        A2C_CheckContinueCode p = new A2C_CheckContinueCode();
                        p.Unpack(binary);
                        return p;
                    }
                // Developer draw and item messages are unpacked like any other type. No case here
                // filters them, so any packet with one of these IDs gets built.
                case (ProtocolID.C2M_DeveloperHeroDraw):
                    {
                        // Nothing in this block looks at where the buffer came from, since the
                        // method takes only the byte array. The developer draw types are built and
                        // unpacked on the ID alone, and any limits on them lie outside this
                        // method.
                        C2M_DeveloperHeroDraw p = new C2M_DeveloperHeroDraw();
                        // Unpack runs on the exact array the caller passed. This method makes no
                        // copy first, so what Unpack sees is what the caller handed in.
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_DeveloperHeroDraw):
                    {
                        M2C_DeveloperHeroDraw p = new M2C_DeveloperHeroDraw();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_DeveloperEquipDraw and M2C_DeveloperEquipDraw are separate from the hero
                // draw pair above and from C2M_DrawCard later. Each of these IDs reaches exactly
                // one class.
                case (ProtocolID.C2M_DeveloperEquipDraw):
                    {
                        C2M_DeveloperEquipDraw p = new C2M_DeveloperEquipDraw();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_DeveloperEquipDraw):
                    {
                        M2C_DeveloperEquipDraw p = new M2C_DeveloperEquipDraw();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_DeveloperMakeItem comes back typed as ProtocolBase like everything else.
                // This method gives the caller no flag that marks it apart from ordinary item
                // types, so only a type test tells them apart.
                case (ProtocolID.C2M_DeveloperMakeItem):
                    {
                        C2M_DeveloperMakeItem p = new C2M_DeveloperMakeItem();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_DeveloperMakeItem):
                    {
                        M2C_DeveloperMakeItem p = new M2C_DeveloperMakeItem();
                        p.Unpack(binary);
                        return p;
                    }
                // Draw and probability messages start here.
                case (ProtocolID.HeroProbInfo):
                    {
                        // HeroProbInfo, EquipProbInfo and ItemProbInfo have no prefix. The switch
                        // handles unprefixed names exactly as it handles prefixed ones: one ID,
                        // one new object, one Unpack call.
                        HeroProbInfo p = new HeroProbInfo();
                        // The new object is local to this call until the return. No reference to
                        // it is stored anywhere here, so no other code can reach it while Unpack
                        // runs.
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.EquipProbInfo):
                    {
                        EquipProbInfo p = new EquipProbInfo();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.ItemProbInfo):
                    {
                        // This case covers only buffers whose own leading ID is ItemProbInfo. How
                        // other classes read ItemProbInfo data inside their own fields is not
                        // decided by this switch.
                        ItemProbInfo p = new ItemProbInfo();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.DB_DRAW_ACTIVITY_DATA):
                    {
                        // DB_DRAW_ACTIVITY_DATA and DB_ACTIVITY_DATA are two different IDs with
                        // two different classes, so a DB_DRAW_ACTIVITY_DATA buffer is not read
                        // with the DB_ACTIVITY_DATA layout.
                        DB_DRAW_ACTIVITY_DATA p = new DB_DRAW_ACTIVITY_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_GetDrawInfo):
                    {
                        // C2M_GetDrawInfo, C2M_GetDrawEquipInfo and C2M_GetDrawItemInfo each map
                        // to their own class, and so do their M2C_ partners. That makes six
                        // distinct results for six IDs.
                        C2M_GetDrawInfo p = new C2M_GetDrawInfo();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_GetDrawInfo):
                    {
                        M2C_GetDrawInfo p = new M2C_GetDrawInfo();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_GetDrawEquipInfo):
                    {
                        C2M_GetDrawEquipInfo p = new C2M_GetDrawEquipInfo();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_GetDrawEquipInfo):
                    {
                        M2C_GetDrawEquipInfo p = new M2C_GetDrawEquipInfo();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_GetDrawItemInfo):
                    {
                        C2M_GetDrawItemInfo p = new C2M_GetDrawItemInfo();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_GetDrawItemInfo):
                    {
                        M2C_GetDrawItemInfo p = new M2C_GetDrawItemInfo();
                        p.Unpack(binary);
                        return p;
                    }
                // Trace: a C2M_DrawCard ID builds a C2M_DrawCard and returns it after Unpack.
                // C2M_DeveloperHeroDraw and C2M_DeveloperEquipDraw never come through here,
                // because their IDs have their own labels.
                case (ProtocolID.C2M_DrawCard):
                    {
                        C2M_DrawCard p = new C2M_DrawCard();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_DrawCard):
                    {
                        M2C_DrawCard p = new M2C_DrawCard();
                        p.Unpack(binary);
                        return p;
                    }
                // A2M_UpdataDrawUp is spelled the same way in the label and in the class, and a
                // search for other spellings will not find it. Renaming either one without the
                // other stops the build.
                case (ProtocolID.A2M_UpdataDrawUp):
                    {
                        A2M_UpdataDrawUp p = new A2M_UpdataDrawUp();
                        p.Unpack(binary);
                        return p;
                    }
                // M2C_UpdateDrawActivityDatas returns its own class. Its name ends in Datas like
                // M2C_UpdateDialogDatas later, but the two are unrelated cases.
                case (ProtocolID.M2C_UpdateDrawActivityDatas):
                    {
                        M2C_UpdateDrawActivityDatas p = new M2C_UpdateDrawActivityDatas();
                        p.Unpack(binary);
                        return p;
                    }
                // Encounter-battle messages start here.
                case (ProtocolID.DB_ENCOUNTERBATTLE_DATA):
                    {
                        // DB_ENCOUNTERBATTLE_DATA opens the encounter cases. This record and the
                        // prefixed types after it are all produced the same way, and nothing here
                        // ties one to another.
                        DB_ENCOUNTERBATTLE_DATA p = new DB_ENCOUNTERBATTLE_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_TriggerEncounterBattle):
                    {
                        // The C2M_ and M2C_ TriggerEncounterBattle IDs map to two separate
                        // classes, so each is unpacked with its own layout.
                        C2M_TriggerEncounterBattle p = new C2M_TriggerEncounterBattle();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_TriggerEncounterBattle):
                    {
                        M2C_TriggerEncounterBattle p = new M2C_TriggerEncounterBattle();
                        p.Unpack(binary);
                        return p;
                    }
                // M2A_UpdateEncounterBoss, A2M_UpdateEncounterBoss and M2C_UpdateEncounterBoss
                // form a run of three cases. The factory has no notion of groups, so each of the
                // three is matched and built on its own.
                case (ProtocolID.M2A_UpdateEncounterBoss):
                    {
                        M2A_UpdateEncounterBoss p = new M2A_UpdateEncounterBoss();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_UpdateEncounterBoss):
                    {
                        A2M_UpdateEncounterBoss p = new A2M_UpdateEncounterBoss();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_UpdateEncounterBoss):
                    {
                        M2C_UpdateEncounterBoss p = new M2C_UpdateEncounterBoss();
                        p.Unpack(binary);
                        return p;
                    }
                // A long name changes nothing here; the label is matched by its constant value
                // like every other label.
                case (ProtocolID.C2M_CheckOpenEncounterBattleItem):
                    {
                        C2M_CheckOpenEncounterBattleItem p = new C2M_CheckOpenEncounterBattleItem();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_CheckOpenEncounterBattleItem):
                    {
                        M2C_CheckOpenEncounterBattleItem p = new M2C_CheckOpenEncounterBattleItem();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_GetEncounterBattleAward closes the encounter cases. Its block returns before
                // the next label, so no equipment case below runs for this ID.
                case (ProtocolID.C2M_GetEncounterBattleAward):
                    {
                        C2M_GetEncounterBattleAward p = new C2M_GetEncounterBattleAward();
                        p.Unpack(binary);
                        return p;
                    }
                // Equipment messages start here.
                case (ProtocolID.DB_EQUIP_DATA):
                    {
                        // DB_EQUIP_DATA is a different class from DB_COLLECT_EQUIP_DATA among the
                        // player-data cases later. Each buffer is read only by the class its ID
                        // names.
                        DB_EQUIP_DATA p = new DB_EQUIP_DATA();
                        // The object is allocated before Unpack runs, so a buffer on which Unpack
                        // throws still costs one object. That object is dropped when the exception
                        // leaves the method.
                        p.Unpack(binary);
                        return p;
                    }
                // M2C_Equips and M2C_Items later share a plural naming style, but nothing in this
                // method links them.
                case (ProtocolID.M2C_Equips):
                    {
                        M2C_Equips p = new M2C_Equips();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_SellEquipS and M2C_SellEquipS end in a capital S. The label and the class
                // must match that spelling exactly for the case to compile.
                case (ProtocolID.C2M_SellEquipS):
                    {
                        C2M_SellEquipS p = new C2M_SellEquipS();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_SellEquipS):
                    {
                        M2C_SellEquipS p = new M2C_SellEquipS();
                        p.Unpack(binary);
                        return p;
                    }
                // Trace: a C2M_EquipLock ID creates a C2M_EquipLock, Unpack fills it, and it is
                // returned. The M2C_EquipLock case just below is not touched.
                case (ProtocolID.C2M_EquipLock):
                    {
                        C2M_EquipLock p = new C2M_EquipLock();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_EquipLock):
                    {
                        M2C_EquipLock p = new M2C_EquipLock();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_EquipMerge, C2M_EquipExceed and C2M_EquipUpdateElement each pair with an
                // M2C_ class of the same stem. Adding another action of this kind means adding a
                // new ProtocolID member and a block like these.
                case (ProtocolID.C2M_EquipMerge):
                    {
                        C2M_EquipMerge p = new C2M_EquipMerge();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_EquipMerge):
                    {
                        M2C_EquipMerge p = new M2C_EquipMerge();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_EquipExceed):
                    {
                        C2M_EquipExceed p = new C2M_EquipExceed();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_EquipExceed):
                    {
                        M2C_EquipExceed p = new M2C_EquipExceed();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_EquipUpdateElement and C2M_EquipElementAgain are two different IDs. The
                // second is not a repeat of the first, and each has its own class and its own
                // Unpack.
                case (ProtocolID.C2M_EquipUpdateElement):
                    {
                        C2M_EquipUpdateElement p = new C2M_EquipUpdateElement();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_EquipUpdateElement):
                    {
                        M2C_EquipUpdateElement p = new M2C_EquipUpdateElement();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_EquipElementAgain):
                    {
                        C2M_EquipElementAgain p = new C2M_EquipElementAgain();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_RankUpEquip and C2M_RankUpHero in the hero cases are separate IDs with
                // separate classes, so a RankUpEquip buffer is not read with the RankUpHero
                // layout.
                case (ProtocolID.C2M_RankUpEquip):
                    {
                        C2M_RankUpEquip p = new C2M_RankUpEquip();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_RankUpEquip):
                    {
                        M2C_RankUpEquip p = new M2C_RankUpEquip();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_EquipDisintegration and M2C_EquipDisintegration end the equipment cases. A
                // failure in either Unpack escapes this method, so the caller sees an exception
                // instead of a returned object.
                case (ProtocolID.C2M_EquipDisintegration):
                    {
                        C2M_EquipDisintegration p = new C2M_EquipDisintegration();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_EquipDisintegration):
                    {
                        M2C_EquipDisintegration p = new M2C_EquipDisintegration();
                        p.Unpack(binary);
                        return p;
                    }
                // Explore and treasure messages follow. ExploreCmd and C2M_ExploreCmd are separate
                // IDs with separate classes, so the same word in two names does not mean they
                // share a layout.
                case (ProtocolID.DB_EXPLOREBONUS_DATA):
                    {
                        // DB_EXPLOREBONUS_DATA, DB_EXPLORE_DATA and DB_EXPLOREMAP_DATA are three
                        // records with three classes. Their shared EXPLORE stem does not let one
                        // label catch another's ID.
                        DB_EXPLOREBONUS_DATA p = new DB_EXPLOREBONUS_DATA();
                        // If this Unpack throws, the partly built p is dropped along with the
                        // method's frame, since nothing outside this method holds a reference to
                        // it.
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.DB_EXPLORE_DATA):
                    {
                        DB_EXPLORE_DATA p = new DB_EXPLORE_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.DB_EXPLOREMAP_DATA):
                    {
                        DB_EXPLOREMAP_DATA p = new DB_EXPLOREMAP_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                // ExploreCmd has no prefix. Like HeroProbInfo and TechCmd, it goes through the
                // same three steps as any prefixed type.
                case (ProtocolID.ExploreCmd):
                    {
                        ExploreCmd p = new ExploreCmd();
                        p.Unpack(binary);
                        return p;
                    }
                // DB_TREASURE_DATA sits among the explore cases, while DB_TOWN_TREASURE_DATA comes
                // later among the town cases. They are separate IDs and classes.
                case (ProtocolID.DB_TREASURE_DATA):
                    {
                        DB_TREASURE_DATA p = new DB_TREASURE_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_ExploreCmd):
                    {
                        C2M_ExploreCmd p = new C2M_ExploreCmd();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_ExploreCmd):
                    {
                        M2C_ExploreCmd p = new M2C_ExploreCmd();
                        p.Unpack(binary);
                        return p;
                    }
                // M2C_UpdateExploreData returns its own class. Nothing here compares it to
                // DB_EXPLORE_DATA, even though both names contain Explore and Data.
                case (ProtocolID.M2C_UpdateExploreData):
                    {
                        M2C_UpdateExploreData p = new M2C_UpdateExploreData();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_ExploreFinish):
                    {
                        M2C_ExploreFinish p = new M2C_ExploreFinish();
                        p.Unpack(binary);
                        return p;
                    }
                // Trace: a C2M_GetExploreResult ID builds a C2M_GetExploreResult. The
                // M2C_GetExploreResult below is built only when the buffer's own ID is
                // M2C_GetExploreResult.
                case (ProtocolID.C2M_GetExploreResult):
                    {
                        C2M_GetExploreResult p = new C2M_GetExploreResult();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_GetExploreResult):
                    {
                        M2C_GetExploreResult p = new M2C_GetExploreResult();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_GetExploreTreasure and M2C_GetExploreTreasure end the explore cases. They
                // are separate from C2M_GetTreasureChest among the PVP cases.
                case (ProtocolID.C2M_GetExploreTreasure):
                    {
                        C2M_GetExploreTreasure p = new C2M_GetExploreTreasure();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_GetExploreTreasure):
                    {
                        M2C_GetExploreTreasure p = new M2C_GetExploreTreasure();
                        p.Unpack(binary);
                        return p;
                    }
                // Boss-fight messages start here.
                case (ProtocolID.DB_FIGHTBOSS_DATA):
                    {
                        // DB_FIGHTBOSS_DATA, DB_AWARDFIGHTBOSS_DATA and DB_FIGHTBOSSINFO_DATA are
                        // three different records, and the factory picks among them by exact ID
                        // only.
                        DB_FIGHTBOSS_DATA p = new DB_FIGHTBOSS_DATA();
                        p.Unpack(binary);
                        // The method's return type is ProtocolBase, so this return converts
                        // DB_FIGHTBOSS_DATA implicitly and no cast is written.
                        return p;
                    }
                case (ProtocolID.DB_AWARDFIGHTBOSS_DATA):
                    {
                        DB_AWARDFIGHTBOSS_DATA p = new DB_AWARDFIGHTBOSS_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.DB_FIGHTBOSSINFO_DATA):
                    {
                        DB_FIGHTBOSSINFO_DATA p = new DB_FIGHTBOSSINFO_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_GetFightBossInfo and M2C_GetFightBossInfo pair up by name.
                // DB_FIGHTBOSSINFO_DATA above is a third, separate class.
                case (ProtocolID.C2M_GetFightBossInfo):
                    {
                        C2M_GetFightBossInfo p = new C2M_GetFightBossInfo();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_GetFightBossInfo):
                    {
                        M2C_GetFightBossInfo p = new M2C_GetFightBossInfo();
                        p.Unpack(binary);
                        return p;
                    }
                // Trace: a C2M_BuyItemBossKey ID reaches this block, a new object is filled by
                // Unpack, and it goes back as ProtocolBase. The next block builds an
                // M2C_BuyItemBossKey only for that block's own ID.
                case (ProtocolID.C2M_BuyItemBossKey):
                    {
                        C2M_BuyItemBossKey p = new C2M_BuyItemBossKey();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_BuyItemBossKey):
                    {
                        M2C_BuyItemBossKey p = new M2C_BuyItemBossKey();
                        p.Unpack(binary);
                        return p;
                    }
                // M2C_FightBossProbUpData has its own class, separate from HeroProbInfo and the
                // other Prob types among the draw cases.
                case (ProtocolID.M2C_FightBossProbUpData):
                    {
                        M2C_FightBossProbUpData p = new M2C_FightBossProbUpData();
                        p.Unpack(binary);
                        return p;
                    }
                // Friend messages follow. Many actions have four cases (C2M, M2C, M2A, A2M), and
                // each needs its own entry for that type to decode.
                case (ProtocolID.DB_FRIEND_DATA):
                    {
                        // DB_FRIEND_DATA and M2C_DB_CHECKFRIEND_DATA differ in prefix. A name that
                        // mixes M2C_ and DB_ is still one ID and one class to this switch.
                        DB_FRIEND_DATA p = new DB_FRIEND_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_DB_CHECKFRIEND_DATA):
                    {
                        M2C_DB_CHECKFRIEND_DATA p = new M2C_DB_CHECKFRIEND_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                // FriendIDSearch has four cases: C2M_, M2C_, M2A_ and A2M_. Trace: an
                // A2M_FriendIDSearch ID goes to the fourth of them, not to any of the other three,
                // and returns an A2M_FriendIDSearch.
                case (ProtocolID.C2M_FriendIDSearch):
                    {
                        C2M_FriendIDSearch p = new C2M_FriendIDSearch();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_FriendIDSearch):
                    {
                        M2C_FriendIDSearch p = new M2C_FriendIDSearch();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_FriendIDSearch):
                    {
                        M2A_FriendIDSearch p = new M2A_FriendIDSearch();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_FriendIDSearch):
                    {
                        A2M_FriendIDSearch p = new A2M_FriendIDSearch();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_AddFriendApply and its three siblings use the same four-case layout, in the
                // order C2M_, M2C_, M2A_, A2M_. Any other order would match exactly the same way.
                case (ProtocolID.C2M_AddFriendApply):
                    {
                        C2M_AddFriendApply p = new C2M_AddFriendApply();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_AddFriendApply):
                    {
                        M2C_AddFriendApply p = new M2C_AddFriendApply();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_AddFriendApply):
                    {
                        M2A_AddFriendApply p = new M2A_AddFriendApply();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_AddFriendApply):
                    {
                        A2M_AddFriendApply p = new A2M_AddFriendApply();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_GetCheckFriend and M2C_GetCheckFriend are separate from
                // M2C_DB_CHECKFRIEND_DATA above. The names share CheckFriend, but the IDs and
                // classes do not.
                case (ProtocolID.C2M_GetCheckFriend):
                    {
                        C2M_GetCheckFriend p = new C2M_GetCheckFriend();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_GetCheckFriend):
                    {
                        M2C_GetCheckFriend p = new M2C_GetCheckFriend();
                        p.Unpack(binary);
                        return p;
                    }
                // M2A_FriendBeatMonster and A2M_FriendBeatMonster form a two-case pair, and the
                // factory builds whichever of the two the ID names.
                case (ProtocolID.M2A_FriendBeatMonster):
                    {
                        M2A_FriendBeatMonster p = new M2A_FriendBeatMonster();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_FriendBeatMonster):
                    {
                        A2M_FriendBeatMonster p = new A2M_FriendBeatMonster();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_CheckAdd, M2C_CheckAdd, M2A_CheckAdd and A2M_CheckAdd are four classes. A
                // caller can tell them apart only by type, since they share a stem.
                case (ProtocolID.C2M_CheckAdd):
                    {
                        C2M_CheckAdd p = new C2M_CheckAdd();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_CheckAdd):
                    {
                        M2C_CheckAdd p = new M2C_CheckAdd();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_CheckAdd):
                    {
                        M2A_CheckAdd p = new M2A_CheckAdd();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_CheckAdd):
                    {
                        A2M_CheckAdd p = new A2M_CheckAdd();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_GetFriend and M2C_GetFriend are separate from the FriendIDSearch cases, and
                // each is matched by its own ID value.
                case (ProtocolID.C2M_GetFriend):
                    {
                        C2M_GetFriend p = new C2M_GetFriend();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_GetFriend):
                    {
                        M2C_GetFriend p = new M2C_GetFriend();
                        p.Unpack(binary);
                        return p;
                    }
                // The DelFriend, DelOtherAdd and DelAddFriend stems each have four cases.
                // DelOtherAdd and DelAddFriend share letters but not IDs, so neither can be
                // unpacked with the other's class.
                case (ProtocolID.C2M_DelFriend):
                    {
                        C2M_DelFriend p = new C2M_DelFriend();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_DelFriend):
                    {
                        M2C_DelFriend p = new M2C_DelFriend();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_DelFriend):
                    {
                        M2A_DelFriend p = new M2A_DelFriend();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_DelFriend):
                    {
                        A2M_DelFriend p = new A2M_DelFriend();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_DelOtherAdd):
                    {
                        C2M_DelOtherAdd p = new C2M_DelOtherAdd();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_DelOtherAdd):
                    {
                        M2C_DelOtherAdd p = new M2C_DelOtherAdd();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_DelOtherAdd):
                    {
                        M2A_DelOtherAdd p = new M2A_DelOtherAdd();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_DelOtherAdd):
                    {
                        A2M_DelOtherAdd p = new A2M_DelOtherAdd();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_DelAddFriend):
                    {
                        C2M_DelAddFriend p = new C2M_DelAddFriend();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_DelAddFriend):
                    {
                        M2C_DelAddFriend p = new M2C_DelAddFriend();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_DelAddFriend):
                    {
                        M2A_DelAddFriend p = new M2A_DelAddFriend();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_DelAddFriend):
                    {
                        A2M_DelAddFriend p = new A2M_DelAddFriend();
                        p.Unpack(binary);
                        return p;
                    }
                // M2C_UpdateFriendData is built the same way as the DB_FRIEND_DATA record, and
                // this method does not relate the two.
                case (ProtocolID.M2C_UpdateFriendData):
                    {
                        M2C_UpdateFriendData p = new M2C_UpdateFriendData();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_UpdateFriendNumber and M2C_UPdateFriendNumber differ in capitalization. C#
                // names are case-sensitive, so each label and class must be written with its own
                // spelling.
                case (ProtocolID.C2M_UpdateFriendNumber):
                    {
                        C2M_UpdateFriendNumber p = new C2M_UpdateFriendNumber();
                        p.Unpack(binary);
                        return p;
                    }
                // Trace: the M2C_UPdateFriendNumber ID builds an M2C_UPdateFriendNumber. A
                // case-sensitive search for M2C_UpdateFriendNumber finds nothing in this switch.
                case (ProtocolID.M2C_UPdateFriendNumber):
                    {
                        M2C_UPdateFriendNumber p = new M2C_UPdateFriendNumber();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_FriendSendGift and M2C_FriendSendGift are separate from C2M_SendGiftItem
                // among the hero cases. Each name has its own ID and class.
                case (ProtocolID.C2M_FriendSendGift):
                    {
                        C2M_FriendSendGift p = new C2M_FriendSendGift();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_FriendSendGift):
                    {
                        M2C_FriendSendGift p = new M2C_FriendSendGift();
                        p.Unpack(binary);
                        return p;
                    }
                // Guild data and guild request messages follow. These form the longest run of
                // four-case groups in this switch.
                case (ProtocolID.DB_GUILD_DATA):
                    {
                        // Six DB_GUILD_ records come first, then GUILD_INFO_DATA,
                        // GUILD_MEMBER_INFO_DATA and GUILD_DONATE_DATA without the DB_ prefix. The
                        // switch builds all nine the same way.
                        DB_GUILD_DATA p = new DB_GUILD_DATA();
                        p.Unpack(binary);
                        // The record is filled by Unpack before the caller sees it. A caller that
                        // changes the returned object changes only this instance, and no later
                        // call reuses it.
                        return p;
                    }
                case (ProtocolID.DB_GUILD_MEMBER_DATA):
                    {
                        DB_GUILD_MEMBER_DATA p = new DB_GUILD_MEMBER_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.DB_GUILD_APPLY_DATA):
                    {
                        DB_GUILD_APPLY_DATA p = new DB_GUILD_APPLY_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.DB_GUILD_LOG_DATA):
                    {
                        DB_GUILD_LOG_DATA p = new DB_GUILD_LOG_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                // DB_GUILD_GYM_DATA and DB_GUILD_GYM_MACHINE_DATA share the GYM stem but are two
                // classes, so one ID cannot be read with the other's layout here.
                case (ProtocolID.DB_GUILD_GYM_DATA):
                    {
                        DB_GUILD_GYM_DATA p = new DB_GUILD_GYM_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.DB_GUILD_GYM_MACHINE_DATA):
                    {
                        DB_GUILD_GYM_MACHINE_DATA p = new DB_GUILD_GYM_MACHINE_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                // GUILD_INFO_DATA and DB_GUILD_DATA are separate IDs. Having or lacking the DB_
                // prefix makes no difference to how the switch handles them.
                case (ProtocolID.GUILD_INFO_DATA):
                    {
                        GUILD_INFO_DATA p = new GUILD_INFO_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.GUILD_MEMBER_INFO_DATA):
                    {
                        GUILD_MEMBER_INFO_DATA p = new GUILD_MEMBER_INFO_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.GUILD_DONATE_DATA):
                    {
                        GUILD_DONATE_DATA p = new GUILD_DONATE_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                // From here the guild cases come in groups of four ordered C2M_, M2A_, A2M_, M2C_,
                // unlike the friend order of C2M_, M2C_, M2A_, A2M_. The order is cosmetic, since
                // matching is by value.
                case (ProtocolID.C2M_GetGuildData):
                    {
                        C2M_GetGuildData p = new C2M_GetGuildData();
                        p.Unpack(binary);
                        // No field of C2M_GetGuildData is read here after Unpack. Any check on its
                        // values has to happen after this method returns it.
                        return p;
                    }
                // Trace: an M2A_GetGuildData ID lands here and returns an M2A_GetGuildData. The
                // A2M_ and M2C_ cases right after it belong to their own IDs and are not reached.
                case (ProtocolID.M2A_GetGuildData):
                    {
                        M2A_GetGuildData p = new M2A_GetGuildData();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_GetGuildData):
                    {
                        A2M_GetGuildData p = new A2M_GetGuildData();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_GetGuildData):
                    {
                        M2C_GetGuildData p = new M2C_GetGuildData();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_GetGuildInfoData and GUILD_INFO_DATA both mention guild info but are
                // different IDs. A GetGuildInfoData buffer is read by its own class's Unpack, not
                // by the record's.
                case (ProtocolID.C2M_GetGuildInfoData):
                    {
                        C2M_GetGuildInfoData p = new C2M_GetGuildInfoData();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_GetGuildInfoData):
                    {
                        M2A_GetGuildInfoData p = new M2A_GetGuildInfoData();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_GetGuildInfoData):
                    {
                        A2M_GetGuildInfoData p = new A2M_GetGuildInfoData();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_GetGuildInfoData):
                    {
                        M2C_GetGuildInfoData p = new M2C_GetGuildInfoData();
                        p.Unpack(binary);
                        return p;
                    }
                // Each CreateGuild prefix has its own class, so a handler waiting for the M2C_
                // form tests for M2C_CreateGuild, not for C2M_CreateGuild.
                case (ProtocolID.C2M_CreateGuild):
                    {
                        C2M_CreateGuild p = new C2M_CreateGuild();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_CreateGuild):
                    {
                        M2A_CreateGuild p = new M2A_CreateGuild();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_CreateGuild):
                    {
                        A2M_CreateGuild p = new A2M_CreateGuild();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_CreateGuild):
                    {
                        M2C_CreateGuild p = new M2C_CreateGuild();
                        p.Unpack(binary);
                        return p;
                    }
                // JoinGuild, GuildApply and GuildApplyCheck are three four-case groups. GuildApply
                // and GuildApplyCheck begin the same way but have separate IDs, so a
                // GuildApplyCheck buffer never decodes as GuildApply.
                case (ProtocolID.C2M_JoinGuild):
                    {
                        C2M_JoinGuild p = new C2M_JoinGuild();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_JoinGuild):
                    {
                        M2A_JoinGuild p = new M2A_JoinGuild();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_JoinGuild):
                    {
                        A2M_JoinGuild p = new A2M_JoinGuild();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_JoinGuild):
                    {
                        M2C_JoinGuild p = new M2C_JoinGuild();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_GuildApply):
                    {
                        C2M_GuildApply p = new C2M_GuildApply();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_GuildApply):
                    {
                        M2A_GuildApply p = new M2A_GuildApply();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_GuildApply):
                    {
                        A2M_GuildApply p = new A2M_GuildApply();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_GuildApply):
                    {
                        M2C_GuildApply p = new M2C_GuildApply();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_GuildApplyCheck):
                    {
                        C2M_GuildApplyCheck p = new C2M_GuildApplyCheck();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_GuildApplyCheck):
                    {
                        M2A_GuildApplyCheck p = new M2A_GuildApplyCheck();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_GuildApplyCheck):
                    {
                        A2M_GuildApplyCheck p = new A2M_GuildApplyCheck();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_GuildApplyCheck):
                    {
                        M2C_GuildApplyCheck p = new M2C_GuildApplyCheck();
                        p.Unpack(binary);
                        return p;
                    }
                // Trace: an A2M_QuitTheGuild ID matches its own label and no other, builds an
                // A2M_QuitTheGuild, and returns it. The C2M_ and M2A_ blocks before it do not run.
                case (ProtocolID.C2M_QuitTheGuild):
                    {
                        C2M_QuitTheGuild p = new C2M_QuitTheGuild();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_QuitTheGuild):
                    {
                        M2A_QuitTheGuild p = new M2A_QuitTheGuild();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_QuitTheGuild):
                    {
                        A2M_QuitTheGuild p = new A2M_QuitTheGuild();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_QuitTheGuild):
                    {
                        M2C_QuitTheGuild p = new M2C_QuitTheGuild();
                        p.Unpack(binary);
                        return p;
                    }
                // AssignGuildMember and ExpelGuildMember are different stems, so their eight cases
                // map eight IDs to eight classes.
                case (ProtocolID.C2M_AssignGuildMember):
                    {
                        C2M_AssignGuildMember p = new C2M_AssignGuildMember();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_AssignGuildMember):
                    {
                        M2A_AssignGuildMember p = new M2A_AssignGuildMember();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_AssignGuildMember):
                    {
                        A2M_AssignGuildMember p = new A2M_AssignGuildMember();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_AssignGuildMember):
                    {
                        M2C_AssignGuildMember p = new M2C_AssignGuildMember();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_ExpelGuildMember):
                    {
                        C2M_ExpelGuildMember p = new C2M_ExpelGuildMember();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_ExpelGuildMember):
                    {
                        M2A_ExpelGuildMember p = new M2A_ExpelGuildMember();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_ExpelGuildMember):
                    {
                        A2M_ExpelGuildMember p = new A2M_ExpelGuildMember();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_ExpelGuildMember):
                    {
                        M2C_ExpelGuildMember p = new M2C_ExpelGuildMember();
                        p.Unpack(binary);
                        return p;
                    }
                // GuildEdit and ChangeGuildName are separate groups. A GuildEdit buffer and a
                // ChangeGuildName buffer each go to their own class.
                case (ProtocolID.C2M_GuildEdit):
                    {
                        C2M_GuildEdit p = new C2M_GuildEdit();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_GuildEdit):
                    {
                        M2A_GuildEdit p = new M2A_GuildEdit();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_GuildEdit):
                    {
                        A2M_GuildEdit p = new A2M_GuildEdit();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_GuildEdit):
                    {
                        M2C_GuildEdit p = new M2C_GuildEdit();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_GetGuildMemberInfoData and GUILD_MEMBER_INFO_DATA differ in ID, so the
                // record built above is not the object this case returns.
                case (ProtocolID.C2M_GetGuildMemberInfoData):
                    {
                        C2M_GetGuildMemberInfoData p = new C2M_GetGuildMemberInfoData();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_GetGuildMemberInfoData):
                    {
                        M2A_GetGuildMemberInfoData p = new M2A_GetGuildMemberInfoData();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_GetGuildMemberInfoData):
                    {
                        A2M_GetGuildMemberInfoData p = new A2M_GetGuildMemberInfoData();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_GetGuildMemberInfoData):
                    {
                        M2C_GetGuildMemberInfoData p = new M2C_GetGuildMemberInfoData();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_ChangeGuildName):
                    {
                        C2M_ChangeGuildName p = new C2M_ChangeGuildName();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_ChangeGuildName):
                    {
                        M2A_ChangeGuildName p = new M2A_ChangeGuildName();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_ChangeGuildName):
                    {
                        A2M_ChangeGuildName p = new A2M_ChangeGuildName();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_ChangeGuildName):
                    {
                        M2C_ChangeGuildName p = new M2C_ChangeGuildName();
                        p.Unpack(binary);
                        return p;
                    }
                // The four DonateToGuild cases are separate from the GUILD_DONATE_DATA record, and
                // this switch makes no link between them.
                case (ProtocolID.C2M_DonateToGuild):
                    {
                        C2M_DonateToGuild p = new C2M_DonateToGuild();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_DonateToGuild):
                    {
                        M2A_DonateToGuild p = new M2A_DonateToGuild();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_DonateToGuild):
                    {
                        A2M_DonateToGuild p = new A2M_DonateToGuild();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_DonateToGuild):
                    {
                        M2C_DonateToGuild p = new M2C_DonateToGuild();
                        p.Unpack(binary);
                        return p;
                    }
                // The seven gym groups, from BuyGuildGymMachine through SettleGuildGymMachines,
                // have four cases each, one per prefix. A new prefix for any of them needs one
                // more block.
                case (ProtocolID.C2M_BuyGuildGymMachine):
                    {
                        C2M_BuyGuildGymMachine p = new C2M_BuyGuildGymMachine();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_BuyGuildGymMachine):
                    {
                        M2A_BuyGuildGymMachine p = new M2A_BuyGuildGymMachine();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_BuyGuildGymMachine):
                    {
                        A2M_BuyGuildGymMachine p = new A2M_BuyGuildGymMachine();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_BuyGuildGymMachine):
                    {
                        M2C_BuyGuildGymMachine p = new M2C_BuyGuildGymMachine();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_GuildSetGymMachine):
                    {
                        C2M_GuildSetGymMachine p = new C2M_GuildSetGymMachine();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_GuildSetGymMachine):
                    {
                        M2A_GuildSetGymMachine p = new M2A_GuildSetGymMachine();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_GuildSetGymMachine):
                    {
                        A2M_GuildSetGymMachine p = new A2M_GuildSetGymMachine();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_GuildSetGymMachine):
                    {
                        M2C_GuildSetGymMachine p = new M2C_GuildSetGymMachine();
                        p.Unpack(binary);
                        return p;
                    }
                // GuildGymRefueling, GuildMemberGymHeroFuel and GuildGymRandomFuel all contain
                // Fuel, but they are three stems with twelve IDs in all, and each ID reaches one
                // class.
                case (ProtocolID.C2M_GuildGymRefueling):
                    {
                        C2M_GuildGymRefueling p = new C2M_GuildGymRefueling();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_GuildGymRefueling):
                    {
                        M2A_GuildGymRefueling p = new M2A_GuildGymRefueling();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_GuildGymRefueling):
                    {
                        A2M_GuildGymRefueling p = new A2M_GuildGymRefueling();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_GuildGymRefueling):
                    {
                        M2C_GuildGymRefueling p = new M2C_GuildGymRefueling();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_GetGuildMemberGymData):
                    {
                        C2M_GetGuildMemberGymData p = new C2M_GetGuildMemberGymData();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_GetGuildMemberGymData):
                    {
                        M2A_GetGuildMemberGymData p = new M2A_GetGuildMemberGymData();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_GetGuildMemberGymData):
                    {
                        A2M_GetGuildMemberGymData p = new A2M_GetGuildMemberGymData();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_GetGuildMemberGymData):
                    {
                        M2C_GetGuildMemberGymData p = new M2C_GetGuildMemberGymData();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_GuildMemberGymHeroFuel):
                    {
                        C2M_GuildMemberGymHeroFuel p = new C2M_GuildMemberGymHeroFuel();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_GuildMemberGymHeroFuel):
                    {
                        M2A_GuildMemberGymHeroFuel p = new M2A_GuildMemberGymHeroFuel();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_GuildMemberGymHeroFuel):
                    {
                        A2M_GuildMemberGymHeroFuel p = new A2M_GuildMemberGymHeroFuel();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_GuildMemberGymHeroFuel):
                    {
                        M2C_GuildMemberGymHeroFuel p = new M2C_GuildMemberGymHeroFuel();
                        p.Unpack(binary);
                        return p;
                    }
                // Trace: a C2M_GuildGymRandomFuel ID builds a C2M_GuildGymRandomFuel. The class,
                // not this method, decides how its fields come out of the buffer.
                case (ProtocolID.C2M_GuildGymRandomFuel):
                    {
                        C2M_GuildGymRandomFuel p = new C2M_GuildGymRandomFuel();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_GuildGymRandomFuel):
                    {
                        M2A_GuildGymRandomFuel p = new M2A_GuildGymRandomFuel();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_GuildGymRandomFuel):
                    {
                        A2M_GuildGymRandomFuel p = new A2M_GuildGymRandomFuel();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_GuildGymRandomFuel):
                    {
                        M2C_GuildGymRandomFuel p = new M2C_GuildGymRandomFuel();
                        p.Unpack(binary);
                        return p;
                    }
                // SettleGuildGymMachines uses the plural Machines, while BuyGuildGymMachine and
                // GuildSetGymMachine use the singular. Each spelling is a separate ID.
                case (ProtocolID.C2M_SettleGuildGymMachines):
                    {
                        C2M_SettleGuildGymMachines p = new C2M_SettleGuildGymMachines();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_SettleGuildGymMachines):
                    {
                        M2A_SettleGuildGymMachines p = new M2A_SettleGuildGymMachines();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_SettleGuildGymMachines):
                    {
                        A2M_SettleGuildGymMachines p = new A2M_SettleGuildGymMachines();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_SettleGuildGymMachines):
                    {
                        M2C_SettleGuildGymMachines p = new M2C_SettleGuildGymMachines();
                        p.Unpack(binary);
                        return p;
                    }
                // M2A_AddGuildCurrencyByItem and its A2M_ and M2C_ partners form a three-case
                // group, like DeductGuildCurrency earlier. The AddGuildCurrencyByItem and
                // DeductGuildCurrency types never share a class here.
                case (ProtocolID.M2A_AddGuildCurrencyByItem):
                    {
                        M2A_AddGuildCurrencyByItem p = new M2A_AddGuildCurrencyByItem();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_AddGuildCurrencyByItem):
                    {
                        A2M_AddGuildCurrencyByItem p = new A2M_AddGuildCurrencyByItem();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_AddGuildCurrencyByItem):
                    {
                        M2C_AddGuildCurrencyByItem p = new M2C_AddGuildCurrencyByItem();
                        p.Unpack(binary);
                        return p;
                    }
                // M2A_UpdateGuildMemberPlayer is a single case with one prefix, and it is built
                // and unpacked like the four-case groups.
                case (ProtocolID.M2A_UpdateGuildMemberPlayer):
                    {
                        M2A_UpdateGuildMemberPlayer p = new M2A_UpdateGuildMemberPlayer();
                        p.Unpack(binary);
                        return p;
                    }
                // Hero messages start here.
                case (ProtocolID.DB_HERO_DATA):
                    {
                        // The constructor runs before Unpack, so anything it sets on DB_HERO_DATA
                        // stays in place for the fields Unpack leaves alone.
                        DB_HERO_DATA p = new DB_HERO_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_HeroAddFeel and C2M_SendFeelEnhance further down share the word Feel but are
                // separate IDs with separate classes.
                case (ProtocolID.C2M_HeroAddFeel):
                    {
                        C2M_HeroAddFeel p = new C2M_HeroAddFeel();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_HeroAddFeel):
                    {
                        M2C_HeroAddFeel p = new M2C_HeroAddFeel();
                        p.Unpack(binary);
                        return p;
                    }
                // M2C_HeroLevelUpgrade comes before C2M_HeroLevelUpgrade here, the reverse of most
                // pairs. The order has no effect, since each label matches only its own value.
                case (ProtocolID.M2C_HeroLevelUpgrade):
                    {
                        M2C_HeroLevelUpgrade p = new M2C_HeroLevelUpgrade();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_HeroLevelUpgrade):
                    {
                        C2M_HeroLevelUpgrade p = new C2M_HeroLevelUpgrade();
                        p.Unpack(binary);
                        return p;
                    }
                // A2M_LoadHeroData and M2C_LoadHeroData, like A2M_UpdateHeros and M2C_UpdateHeros
                // later, are two-case pairs using the A2M_ and M2C_ prefixes, and each ID builds
                // its own class.
                case (ProtocolID.A2M_LoadHeroData):
                    {
                        A2M_LoadHeroData p = new A2M_LoadHeroData();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_LoadHeroData):
                    {
                        M2C_LoadHeroData p = new M2C_LoadHeroData();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_HeroLevelLimitUp is separate from C2M_HeroLevelUpgrade. Both begin with
                // HeroLevel, but their labels are distinct constants.
                case (ProtocolID.C2M_HeroLevelLimitUp):
                    {
                        C2M_HeroLevelLimitUp p = new C2M_HeroLevelLimitUp();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_HeroLevelLimitUp):
                    {
                        M2C_HeroLevelLimitUp p = new M2C_HeroLevelLimitUp();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_RankUpHero):
                    {
                        C2M_RankUpHero p = new C2M_RankUpHero();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_RankUpHero):
                    {
                        M2C_RankUpHero p = new M2C_RankUpHero();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_HeroSkillLevelUp):
                    {
                        C2M_HeroSkillLevelUp p = new C2M_HeroSkillLevelUp();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_HeroSkillLevelUp):
                    {
                        M2C_HeroSkillLevelUp p = new M2C_HeroSkillLevelUp();
                        p.Unpack(binary);
                        return p;
                    }
                // A2M_UpdateHeros has the same spelling in the label and the class, and both must
                // keep it for the block to compile.
                case (ProtocolID.A2M_UpdateHeros):
                    {
                        A2M_UpdateHeros p = new A2M_UpdateHeros();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_UpdateHeros):
                    {
                        M2C_UpdateHeros p = new M2C_UpdateHeros();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_AtouTeamHero):
                    {
                        C2M_AtouTeamHero p = new C2M_AtouTeamHero();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_AtouTeamHero):
                    {
                        M2C_AtouTeamHero p = new M2C_AtouTeamHero();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_HeroEquip and C2M_HeroSwitchEquip are separate IDs, so a HeroSwitchEquip
                // buffer is never read with the HeroEquip layout here.
                case (ProtocolID.C2M_HeroEquip):
                    {
                        C2M_HeroEquip p = new C2M_HeroEquip();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_HeroEquip):
                    {
                        M2C_HeroEquip p = new M2C_HeroEquip();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_SendGiftItem):
                    {
                        C2M_SendGiftItem p = new C2M_SendGiftItem();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_SendGiftItem):
                    {
                        M2C_SendGiftItem p = new M2C_SendGiftItem();
                        p.Unpack(binary);
                        return p;
                    }
                // Trace: a C2M_SendFeelEnhance ID gives a C2M_SendFeelEnhance. The next label is
                // C2M_HeroSwitchEquip, which has no bearing on how this one decodes.
                case (ProtocolID.C2M_SendFeelEnhance):
                    {
                        C2M_SendFeelEnhance p = new C2M_SendFeelEnhance();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_HeroSwitchEquip):
                    {
                        C2M_HeroSwitchEquip p = new C2M_HeroSwitchEquip();
                        p.Unpack(binary);
                        return p;
                    }
                // M2C_HeroSwitchEquip closes the hero cases. If its Unpack throws, the exception
                // leaves this method at once.
                case (ProtocolID.M2C_HeroSwitchEquip):
                    {
                        M2C_HeroSwitchEquip p = new M2C_HeroSwitchEquip();
                        p.Unpack(binary);
                        return p;
                    }
                // In-app purchase and purchase-limit messages start here.
                case (ProtocolID.DB_IABLIMIT_DATA):
                    {
                        // DB_IABLIMIT_DATA and DB_IAB_DATA are two records. M2C_UpdateIabLimit and
                        // the SetIabLimit pair below write Iab in mixed case, and each spelling is
                        // its own ID.
                        DB_IABLIMIT_DATA p = new DB_IABLIMIT_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.DB_IAB_DATA):
                    {
                        DB_IAB_DATA p = new DB_IAB_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                // The four IAPResult cases use the guild order C2M_, M2A_, A2M_, M2C_. Each
                // returns a different class, and this method checks none of their fields.
                case (ProtocolID.C2M_IAPResult):
                    {
                        C2M_IAPResult p = new C2M_IAPResult();
                        p.Unpack(binary);
                        return p;
                    }
                // Trace: an M2A_IAPResult ID reaches this block and the result is an
                // M2A_IAPResult. The C2M_IAPResult class above is not involved.
                case (ProtocolID.M2A_IAPResult):
                    {
                        M2A_IAPResult p = new M2A_IAPResult();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_IAPResult):
                    {
                        A2M_IAPResult p = new A2M_IAPResult();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_IAPResult):
                    {
                        M2C_IAPResult p = new M2C_IAPResult();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_UpdateIabLimit):
                    {
                        M2C_UpdateIabLimit p = new M2C_UpdateIabLimit();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_SetIabLimit and M2C_SetIabLimit are separate from M2C_UpdateIabLimit just
                // above. Set and Update name different IDs here.
                case (ProtocolID.C2M_SetIabLimit):
                    {
                        C2M_SetIabLimit p = new C2M_SetIabLimit();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_SetIabLimit):
                    {
                        M2C_SetIabLimit p = new M2C_SetIabLimit();
                        p.Unpack(binary);
                        return p;
                    }
                // Item and mail messages follow.
                case (ProtocolID.DB_ITEM_DATA):
                    {
                        // DB_ITEM_DATA opens the item and mail cases. The record is built fresh
                        // from each buffer, so nothing from an earlier DB_ITEM_DATA carries over.
                        DB_ITEM_DATA p = new DB_ITEM_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_SendOpenBox, C2M_UseFragmentItem and C2M_UseAPItem each pair with an M2C_
                // class of the same stem: three stems, six classes, six IDs.
                case (ProtocolID.C2M_SendOpenBox):
                    {
                        C2M_SendOpenBox p = new C2M_SendOpenBox();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_SendOpenBox):
                    {
                        M2C_SendOpenBox p = new M2C_SendOpenBox();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_UseFragmentItem):
                    {
                        C2M_UseFragmentItem p = new C2M_UseFragmentItem();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_UseFragmentItem):
                    {
                        M2C_UseFragmentItem p = new M2C_UseFragmentItem();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_UseAPItem):
                    {
                        C2M_UseAPItem p = new C2M_UseAPItem();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_UseAPItem):
                    {
                        M2C_UseAPItem p = new M2C_UseAPItem();
                        p.Unpack(binary);
                        return p;
                    }
                // M2C_Items differs from DB_ITEM_DATA and from M2C_Equips, and each of the three
                // is its own ID with its own class.
                case (ProtocolID.M2C_Items):
                    {
                        M2C_Items p = new M2C_Items();
                        p.Unpack(binary);
                        return p;
                    }
                // M2C_DB_MAIL_DATA carries both an M2C_ part and a DB_ part in its name. To the
                // switch it is one label and one class, like M2C_DB_CHECKFRIEND_DATA.
                case (ProtocolID.M2C_DB_MAIL_DATA):
                    {
                        M2C_DB_MAIL_DATA p = new M2C_DB_MAIL_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_PlayerMail and M2C_PlayerMail are a pair whose IDs are matched only here.
                case (ProtocolID.C2M_PlayerMail):
                    {
                        C2M_PlayerMail p = new C2M_PlayerMail();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_PlayerMail):
                    {
                        M2C_PlayerMail p = new M2C_PlayerMail();
                        p.Unpack(binary);
                        return p;
                    }
                // A2M_BackendSendMail and A2M_BackendSendAllMail differ by one word. They are
                // separate IDs, so a buffer of one is never read with the other's layout.
                case (ProtocolID.A2M_BackendSendMail):
                    {
                        A2M_BackendSendMail p = new A2M_BackendSendMail();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_BackendSendAllMail):
                    {
                        A2M_BackendSendAllMail p = new A2M_BackendSendAllMail();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_ReadMailList and C2M_ReadMail below are separate IDs. A label matches one
                // value, not a family of similar names.
                case (ProtocolID.C2M_ReadMailList):
                    {
                        C2M_ReadMailList p = new C2M_ReadMailList();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_ReadMailList):
                    {
                        M2C_ReadMailList p = new M2C_ReadMailList();
                        p.Unpack(binary);
                        return p;
                    }
                // M2A_SendMail, A2M_SendMail and M2C_SendMail are three classes on one stem, so a
                // caller that handles all of them needs three tests.
                case (ProtocolID.M2A_SendMail):
                    {
                        M2A_SendMail p = new M2A_SendMail();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_SendMail):
                    {
                        A2M_SendMail p = new A2M_SendMail();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_SendMail):
                    {
                        M2C_SendMail p = new M2C_SendMail();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_ReadMail):
                    {
                        C2M_ReadMail p = new C2M_ReadMail();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_ReadMail):
                    {
                        M2C_ReadMail p = new M2C_ReadMail();
                        p.Unpack(binary);
                        return p;
                    }
                // Trace: a C2M_DelMail ID builds a C2M_DelMail, Unpack fills it, and it is
                // returned. C2M_DelFriend among the friend cases is a separate class with its own
                // label.
                case (ProtocolID.C2M_DelMail):
                    {
                        C2M_DelMail p = new C2M_DelMail();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_DelMail):
                    {
                        M2C_DelMail p = new M2C_DelMail();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_GetMailAward and C2M_GetListMailAward come before their M2C_ partners here.
                // The order is grouping only, and each ID still maps to the class of the same
                // name.
                case (ProtocolID.C2M_GetMailAward):
                    {
                        C2M_GetMailAward p = new C2M_GetMailAward();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_GetListMailAward):
                    {
                        C2M_GetListMailAward p = new C2M_GetListMailAward();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_GetMailAward):
                    {
                        M2C_GetMailAward p = new M2C_GetMailAward();
                        p.Unpack(binary);
                        return p;
                    }
                // M2C_GetListMailAward and M2C_GetMailAward are separate classes, so a handler
                // must test for the List form on its own.
                case (ProtocolID.M2C_GetListMailAward):
                    {
                        M2C_GetListMailAward p = new M2C_GetListMailAward();
                        p.Unpack(binary);
                        return p;
                    }
                // Mineral war and mining messages start here.
                case (ProtocolID.WineralWarHeroInfo):
                    {
                        // WineralWarHeroInfo has this spelling in both the label and the class,
                        // and the two must stay in step.
                        WineralWarHeroInfo p = new WineralWarHeroInfo();
                        p.Unpack(binary);
                        return p;
                    }
                // DB_MINERAL_WAR_DATA and DB_MINERAL_BATTLE_DATA are two records. Neither shares a
                // class with the other or with WineralWarHeroInfo.
                case (ProtocolID.DB_MINERAL_WAR_DATA):
                    {
                        DB_MINERAL_WAR_DATA p = new DB_MINERAL_WAR_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.DB_MINERAL_BATTLE_DATA):
                    {
                        DB_MINERAL_BATTLE_DATA p = new DB_MINERAL_BATTLE_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                // GetMineralWarData opens the four-case groups of the mineral cases, ordered C2M_,
                // M2A_, A2M_, M2C_ like the guild groups.
                case (ProtocolID.C2M_GetMineralWarData):
                    {
                        C2M_GetMineralWarData p = new C2M_GetMineralWarData();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_GetMineralWarData):
                    {
                        M2A_GetMineralWarData p = new M2A_GetMineralWarData();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_GetMineralWarData):
                    {
                        A2M_GetMineralWarData p = new A2M_GetMineralWarData();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_GetMineralWarData):
                    {
                        M2C_GetMineralWarData p = new M2C_GetMineralWarData();
                        p.Unpack(binary);
                        return p;
                    }
                // The AddNewMineralWarData cases are separate from the GetMineralWarData cases.
                // AddNew and Get are different stems with different IDs.
                case (ProtocolID.C2M_AddNewMineralWarData):
                    {
                        C2M_AddNewMineralWarData p = new C2M_AddNewMineralWarData();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_AddNewMineralWarData):
                    {
                        M2A_AddNewMineralWarData p = new M2A_AddNewMineralWarData();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_AddNewMineralWarData):
                    {
                        A2M_AddNewMineralWarData p = new A2M_AddNewMineralWarData();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_AddNewMineralWarData):
                    {
                        M2C_AddNewMineralWarData p = new M2C_AddNewMineralWarData();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_UpdateMineralWarParty and C2M_UpdateLastUseParty among the battle cases both
                // end in Party, but their IDs and classes are unrelated.
                case (ProtocolID.C2M_UpdateMineralWarParty):
                    {
                        C2M_UpdateMineralWarParty p = new C2M_UpdateMineralWarParty();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_UpdateMineralWarParty):
                    {
                        M2A_UpdateMineralWarParty p = new M2A_UpdateMineralWarParty();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_UpdateMineralWarParty):
                    {
                        A2M_UpdateMineralWarParty p = new A2M_UpdateMineralWarParty();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_UpdateMineralWarParty):
                    {
                        M2C_UpdateMineralWarParty p = new M2C_UpdateMineralWarParty();
                        p.Unpack(binary);
                        return p;
                    }
                // M2A_UpdateMineralWar, A2M_UpdateMineralWar and M2C_UpdateMineralWar are a
                // three-case group distinct from UpdateMineralWarParty. The longer name is a
                // different label, not a variant of this one.
                case (ProtocolID.M2A_UpdateMineralWar):
                    {
                        M2A_UpdateMineralWar p = new M2A_UpdateMineralWar();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_UpdateMineralWar):
                    {
                        A2M_UpdateMineralWar p = new A2M_UpdateMineralWar();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_UpdateMineralWar):
                    {
                        M2C_UpdateMineralWar p = new M2C_UpdateMineralWar();
                        p.Unpack(binary);
                        return p;
                    }
                // Trace: a C2M_GetAllMineralData ID builds a C2M_GetAllMineralData.
                // C2M_GetMineralWarData earlier is a different ID, so the two never share a class.
                case (ProtocolID.C2M_GetAllMineralData):
                    {
                        C2M_GetAllMineralData p = new C2M_GetAllMineralData();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_GetAllMineralData):
                    {
                        M2A_GetAllMineralData p = new M2A_GetAllMineralData();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_GetAllMineralData):
                    {
                        A2M_GetAllMineralData p = new A2M_GetAllMineralData();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_GetAllMineralData):
                    {
                        M2C_GetAllMineralData p = new M2C_GetAllMineralData();
                        p.Unpack(binary);
                        return p;
                    }
                // UpdateMiningEvent and MiningEventFinish are four-case groups. MiningEventDestiny
                // after them has C2M_ and M2C_ cases in this switch.
                case (ProtocolID.C2M_UpdateMiningEvent):
                    {
                        C2M_UpdateMiningEvent p = new C2M_UpdateMiningEvent();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_UpdateMiningEvent):
                    {
                        M2A_UpdateMiningEvent p = new M2A_UpdateMiningEvent();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_UpdateMiningEvent):
                    {
                        A2M_UpdateMiningEvent p = new A2M_UpdateMiningEvent();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_UpdateMiningEvent):
                    {
                        M2C_UpdateMiningEvent p = new M2C_UpdateMiningEvent();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_MiningEventFinish):
                    {
                        C2M_MiningEventFinish p = new C2M_MiningEventFinish();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_MiningEventFinish):
                    {
                        M2A_MiningEventFinish p = new M2A_MiningEventFinish();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_MiningEventFinish):
                    {
                        A2M_MiningEventFinish p = new A2M_MiningEventFinish();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_MiningEventFinish):
                    {
                        M2C_MiningEventFinish p = new M2C_MiningEventFinish();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_MiningEventDestiny):
                    {
                        C2M_MiningEventDestiny p = new C2M_MiningEventDestiny();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_MiningEventDestiny):
                    {
                        M2C_MiningEventDestiny p = new M2C_MiningEventDestiny();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_ChangeRival and M2A_ChangeRival are a two-case pair with these prefixes, and
                // each maps to its own class.
                case (ProtocolID.C2M_ChangeRival):
                    {
                        C2M_ChangeRival p = new C2M_ChangeRival();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_ChangeRival):
                    {
                        M2A_ChangeRival p = new M2A_ChangeRival();
                        p.Unpack(binary);
                        return p;
                    }
                // A2M_GetMiningAreaReward and M2C_GetMiningAreaReward close the mineral cases. The
                // A2M_ case is matched by its own ID, independent of M2A_ChangeRival just above.
                case (ProtocolID.A2M_GetMiningAreaReward):
                    {
                        A2M_GetMiningAreaReward p = new A2M_GetMiningAreaReward();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_GetMiningAreaReward):
                    {
                        M2C_GetMiningAreaReward p = new M2C_GetMiningAreaReward();
                        p.Unpack(binary);
                        return p;
                    }
                // Player data, shared records and log messages follow. Some of these, such as
                // fVector2, are also handled as standalone messages because they have their own
                // ID.
                case (ProtocolID.PlayerDBData):
                    {
                        // PlayerDBData and SamplePlayerData are separate classes, so a buffer with
                        // the SamplePlayerData ID is never read as a PlayerDBData here.
                        PlayerDBData p = new PlayerDBData();
                        p.Unpack(binary);
                        // This block cannot return null: p is assigned by new just above and
                        // returned as it is.
                        return p;
                    }
                case (ProtocolID.SamplePlayerData):
                    {
                        SamplePlayerData p = new SamplePlayerData();
                        p.Unpack(binary);
                        return p;
                    }
                // CategoryAward, DB_AWARD_DATA, DB_ACTIVITYAWARD_DATA and DB_AWARD_RECORD all
                // mention awards, yet each is its own ID and class, and the switch links none of
                // them.
                case (ProtocolID.CategoryAward):
                    {
                        CategoryAward p = new CategoryAward();
                        p.Unpack(binary);
                        return p;
                    }
                // DB_MAP_DATA is separate from M2C_Maps and M2C_UpdateMap later, so a DB_MAP_DATA
                // buffer is read only by DB_MAP_DATA's Unpack.
                case (ProtocolID.DB_MAP_DATA):
                    {
                        DB_MAP_DATA p = new DB_MAP_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.DB_ACCOUNTVALUE_DATA):
                    {
                        DB_ACCOUNTVALUE_DATA p = new DB_ACCOUNTVALUE_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                // DB_EVENTBOOK_DATA and DB_HEROBOOK_DATA share the BOOK ending but have separate
                // labels. C2M_SaveEventBook and M2C_UpdateEventBook later are two more separate
                // classes.
                case (ProtocolID.DB_EVENTBOOK_DATA):
                    {
                        DB_EVENTBOOK_DATA p = new DB_EVENTBOOK_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.DB_COLLECT_EQUIP_DATA):
                    {
                        DB_COLLECT_EQUIP_DATA p = new DB_COLLECT_EQUIP_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                // LOGCMD_ITEM, LOGCMD_ACTION and LOGCMD_SYSMSG are built here like any other type.
                // This switch does not send them anywhere or treat them apart; it only returns the
                // object.
                case (ProtocolID.LOGCMD_ITEM):
                    {
                        LOGCMD_ITEM p = new LOGCMD_ITEM();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.LOGCMD_ACTION):
                    {
                        LOGCMD_ACTION p = new LOGCMD_ACTION();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.LOGCMD_SYSMSG):
                    {
                        LOGCMD_SYSMSG p = new LOGCMD_SYSMSG();
                        p.Unpack(binary);
                        return p;
                    }
                // DB_DIALOG_DATA and DB_GOVERNMENT_DATA are records decoded on their own IDs.
                // M2C_UpdateDialogDatas, C2M_SaveDialogData and the Government pair later are
                // separate classes.
                case (ProtocolID.DB_DIALOG_DATA):
                    {
                        DB_DIALOG_DATA p = new DB_DIALOG_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.DB_GOVERNMENT_DATA):
                    {
                        DB_GOVERNMENT_DATA p = new DB_GOVERNMENT_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.DB_AWARD_DATA):
                    {
                        DB_AWARD_DATA p = new DB_AWARD_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.DB_ACTIVITYAWARD_DATA):
                    {
                        DB_ACTIVITYAWARD_DATA p = new DB_ACTIVITYAWARD_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                // DB_VItem_DATA mixes upper and lower case. The label and the class must match
                // that exact spelling, because C# names are case-sensitive.
                case (ProtocolID.DB_VItem_DATA):
                    {
                        DB_VItem_DATA p = new DB_VItem_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                // This block runs only when the buffer's leading ID is fVector2. How other classes
                // read fVector2 data inside their own fields is not decided here.
                case (ProtocolID.fVector2):
                    {
                        fVector2 p = new fVector2();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.DB_HEROBOOK_DATA):
                    {
                        DB_HEROBOOK_DATA p = new DB_HEROBOOK_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                // DB_AWARD_RECORD and M2C_UpdateAwardRecord later are distinct, and the record
                // type and the M2C_ type each have their own Unpack.
                case (ProtocolID.DB_AWARD_RECORD):
                    {
                        DB_AWARD_RECORD p = new DB_AWARD_RECORD();
                        p.Unpack(binary);
                        return p;
                    }
                // Session, login, account and reload messages start here. Pong and Disconnect are
                // decoded the same way as every other message, with no special handling.
                case (ProtocolID.Pong):
                    {
                        // Trace: a Pong ID builds a new Pong on each call and returns it after
                        // Unpack. The method sends nothing and keeps no count of these objects.
                        Pong p = new Pong();
                        // The Unpack call here is made the same way as for every other type; the
                        // method skips it for no ID.
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_MapLogin and M2C_MapLogin are separate from C2A_Login, M2A_Login and
                // A2M_Login further down. MapLogin and Login are different stems and IDs.
                case (ProtocolID.C2M_MapLogin):
                    {
                        C2M_MapLogin p = new C2M_MapLogin();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_MapLogin):
                    {
                        M2C_MapLogin p = new M2C_MapLogin();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_SaveEventBook and M2C_SaveEventBook are a pair separate from
                // M2C_UpdateEventBook below. Save and Update name different IDs.
                case (ProtocolID.C2M_SaveEventBook):
                    {
                        C2M_SaveEventBook p = new C2M_SaveEventBook();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_SaveEventBook):
                    {
                        M2C_SaveEventBook p = new M2C_SaveEventBook();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_SetIntroMessage):
                    {
                        C2M_SetIntroMessage p = new C2M_SetIntroMessage();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_SetIntroMessage):
                    {
                        M2C_SetIntroMessage p = new M2C_SetIntroMessage();
                        p.Unpack(binary);
                        return p;
                    }
                // M2C_UpdateTownData begins a run of M2C_Update cases. Each stem maps to its own
                // class, and none is built from another's ID.
                case (ProtocolID.M2C_UpdateTownData):
                    {
                        M2C_UpdateTownData p = new M2C_UpdateTownData();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_UpdateDialogDatas):
                    {
                        M2C_UpdateDialogDatas p = new M2C_UpdateDialogDatas();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_SaveDialogData ends in Data, while M2C_UpdateDialogDatas above ends in
                // Datas. Each is a distinct label.
                case (ProtocolID.C2M_SaveDialogData):
                    {
                        C2M_SaveDialogData p = new C2M_SaveDialogData();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_UpdateTech):
                    {
                        M2C_UpdateTech p = new M2C_UpdateTech();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_UpdateEventBook):
                    {
                        M2C_UpdateEventBook p = new M2C_UpdateEventBook();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_UpdateCollectEquip):
                    {
                        M2C_UpdateCollectEquip p = new M2C_UpdateCollectEquip();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_UpdateAwardRecord):
                    {
                        M2C_UpdateAwardRecord p = new M2C_UpdateAwardRecord();
                        p.Unpack(binary);
                        return p;
                    }
                // M2C_SelfData and C2M_RequestSelfData further down are separate IDs, and this
                // case builds only the M2C_ class.
                case (ProtocolID.M2C_SelfData):
                    {
                        M2C_SelfData p = new M2C_SelfData();
                        p.Unpack(binary);
                        return p;
                    }
                // M2C_ReloadBase and M2C_Reload differ by the Base suffix. They are two labels
                // with two classes, and neither catches the other's ID.
                case (ProtocolID.M2C_ReloadBase):
                    {
                        M2C_ReloadBase p = new M2C_ReloadBase();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_Reload):
                    {
                        M2C_Reload p = new M2C_Reload();
                        p.Unpack(binary);
                        return p;
                    }
                // M2A_PlayerAuth and A2M_PlayerAuth are a pair. BattleResultAuthData among the
                // battle cases has no link to them here.
                case (ProtocolID.M2A_PlayerAuth):
                    {
                        M2A_PlayerAuth p = new M2A_PlayerAuth();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_PlayerAuth):
                    {
                        A2M_PlayerAuth p = new A2M_PlayerAuth();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_ChangeChatPic):
                    {
                        C2M_ChangeChatPic p = new C2M_ChangeChatPic();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_ChangeChatPic):
                    {
                        M2C_ChangeChatPic p = new M2C_ChangeChatPic();
                        p.Unpack(binary);
                        return p;
                    }
                // ProtocolToClient is handled like any other type. This method reads no nested ID
                // from it and builds no second object; it returns only what Unpack produced.
                case (ProtocolID.ProtocolToClient):
                    {
                        ProtocolToClient p = new ProtocolToClient();
                        p.Unpack(binary);
                        return p;
                    }
                // C2A_Login, M2A_Login and A2M_Login are three classes on one stem. A2C_EntryWorld
                // after them is a separate ID again.
                case (ProtocolID.C2A_Login):
                    {
                        C2A_Login p = new C2A_Login();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_Login):
                    {
                        M2A_Login p = new M2A_Login();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_Login):
                    {
                        A2M_Login p = new A2M_Login();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2C_EntryWorld):
                    {
                        A2C_EntryWorld p = new A2C_EntryWorld();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_RequestSelfData):
                    {
                        C2M_RequestSelfData p = new C2M_RequestSelfData();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_Resources):
                    {
                        M2C_Resources p = new M2C_Resources();
                        p.Unpack(binary);
                        return p;
                    }
                // M2C_Note, A2C_Note and A2M_Note share the Note stem with A2M_SendNoteToClient.
                // All four are separate IDs, so a caller must test for the exact class it expects.
                case (ProtocolID.M2C_Note):
                    {
                        M2C_Note p = new M2C_Note();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2C_Note):
                    {
                        A2C_Note p = new A2C_Note();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_Note):
                    {
                        A2M_Note p = new A2M_Note();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_SendNoteToClient):
                    {
                        A2M_SendNoteToClient p = new A2M_SendNoteToClient();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_Maps):
                    {
                        M2C_Maps p = new M2C_Maps();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_UpdateMap):
                    {
                        M2C_UpdateMap p = new M2C_UpdateMap();
                        p.Unpack(binary);
                        return p;
                    }
                // A2M_DelCharacter and C2A_CreateCharacter below are unrelated labels, and the
                // switch does not pair them.
                case (ProtocolID.A2M_DelCharacter):
                    {
                        A2M_DelCharacter p = new A2M_DelCharacter();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_Government and M2C_Government pair up by name. A2M_ReloadGovernment later is
                // a separate ID.
                case (ProtocolID.C2M_Government):
                    {
                        C2M_Government p = new C2M_Government();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_Government):
                    {
                        M2C_Government p = new M2C_Government();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_EnergyResume and C2M_ActivityWorldBossResume later share the word Resume but
                // are separate IDs and classes.
                case (ProtocolID.C2M_EnergyResume):
                    {
                        C2M_EnergyResume p = new C2M_EnergyResume();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_EnergyResume):
                    {
                        M2C_EnergyResume p = new M2C_EnergyResume();
                        p.Unpack(binary);
                        return p;
                    }
                // C2A_CreateCharacter and A2C_CreateCharacter use the C2A_ and A2C_ prefixes like
                // the ContinueCode cases. A2C_NoAccount next is a single case.
                case (ProtocolID.C2A_CreateCharacter):
                    {
                        C2A_CreateCharacter p = new C2A_CreateCharacter();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2C_CreateCharacter):
                    {
                        A2C_CreateCharacter p = new A2C_CreateCharacter();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2C_NoAccount):
                    {
                        A2C_NoAccount p = new A2C_NoAccount();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_MyPlatform):
                    {
                        C2M_MyPlatform p = new C2M_MyPlatform();
                        p.Unpack(binary);
                        return p;
                    }
                // M2C_GetAward, C2M_UpAwardRecords and the SaveAward pair are four more award
                // classes, distinct from the award records earlier.
                case (ProtocolID.M2C_GetAward):
                    {
                        M2C_GetAward p = new M2C_GetAward();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_UpAwardRecords):
                    {
                        C2M_UpAwardRecords p = new C2M_UpAwardRecords();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_SaveAward):
                    {
                        C2M_SaveAward p = new C2M_SaveAward();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_SaveAward):
                    {
                        M2C_SaveAward p = new M2C_SaveAward();
                        p.Unpack(binary);
                        return p;
                    }
                // Trace: a C2M_FastGet ID builds a C2M_FastGet and returns it. Its M2C_FastGet
                // partner is built only for its own ID.
                case (ProtocolID.C2M_FastGet):
                    {
                        C2M_FastGet p = new C2M_FastGet();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_FastGet):
                    {
                        M2C_FastGet p = new M2C_FastGet();
                        p.Unpack(binary);
                        return p;
                    }
                // M2A_DecPointsLog and M2A_OnlineCount are single M2A_ cases, built the same way
                // as the prefixed pairs.
                case (ProtocolID.M2A_DecPointsLog):
                    {
                        M2A_DecPointsLog p = new M2A_DecPointsLog();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_OnlineCount):
                    {
                        M2A_OnlineCount p = new M2A_OnlineCount();
                        p.Unpack(binary);
                        return p;
                    }
                // AccountLock is a four-case group in the order C2M_, M2A_, A2M_, M2C_.
                // C2M_EquipLock is unrelated to it.
                case (ProtocolID.C2M_AccountLock):
                    {
                        C2M_AccountLock p = new C2M_AccountLock();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_AccountLock):
                    {
                        M2A_AccountLock p = new M2A_AccountLock();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_AccountLock):
                    {
                        A2M_AccountLock p = new A2M_AccountLock();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_AccountLock):
                    {
                        M2C_AccountLock p = new M2C_AccountLock();
                        p.Unpack(binary);
                        return p;
                    }
                // GetVItemForCardNo is another four-case group. VItem here and DB_VItem_DATA above
                // are separate IDs.
                case (ProtocolID.C2M_GetVItemForCardNo):
                    {
                        C2M_GetVItemForCardNo p = new C2M_GetVItemForCardNo();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_GetVItemForCardNo):
                    {
                        M2A_GetVItemForCardNo p = new M2A_GetVItemForCardNo();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_GetVItemForCardNo):
                    {
                        A2M_GetVItemForCardNo p = new A2M_GetVItemForCardNo();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_GetVItemForCardNo):
                    {
                        M2C_GetVItemForCardNo p = new M2C_GetVItemForCardNo();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_MonthLogin and M2C_MonthLogin are separate from the MapLogin and Login
                // cases, since MonthLogin is its own stem.
                case (ProtocolID.C2M_MonthLogin):
                    {
                        C2M_MonthLogin p = new C2M_MonthLogin();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_MonthLogin):
                    {
                        M2C_MonthLogin p = new M2C_MonthLogin();
                        p.Unpack(binary);
                        return p;
                    }
                // M2C_UpdatePoint and A2M_UpdatePoint are two classes on one stem.
                // M2A_DecPointsLog earlier is a third, unrelated ID.
                case (ProtocolID.M2C_UpdatePoint):
                    {
                        M2C_UpdatePoint p = new M2C_UpdatePoint();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_UpdatePoint):
                    {
                        A2M_UpdatePoint p = new A2M_UpdatePoint();
                        p.Unpack(binary);
                        return p;
                    }
                // A2M_DisconnectClient and Disconnect at the end of this run are two separate IDs.
                // The method builds an object for either one and does nothing to any connection
                // itself.
                case (ProtocolID.A2M_DisconnectClient):
                    {
                        A2M_DisconnectClient p = new A2M_DisconnectClient();
                        p.Unpack(binary);
                        return p;
                    }
                // A2M_ReloadGovernment, A2M_ReloadActivity and A2M_ReloadActivityAndGovernment are
                // three IDs. The combined name is its own label and does not match either of the
                // other two.
                case (ProtocolID.A2M_ReloadGovernment):
                    {
                        A2M_ReloadGovernment p = new A2M_ReloadGovernment();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_ReloadActivity):
                    {
                        A2M_ReloadActivity p = new A2M_ReloadActivity();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_ReloadActivityAndGovernment):
                    {
                        A2M_ReloadActivityAndGovernment p = new A2M_ReloadActivityAndGovernment();
                        p.Unpack(binary);
                        return p;
                    }
                // A2M_ReloadSetting, A2M_ReloadShop and A2M_ReloadServerValue are more single
                // cases. No Reload case reloads anything here; each one only builds and unpacks
                // its object.
                case (ProtocolID.A2M_ReloadSetting):
                    {
                        A2M_ReloadSetting p = new A2M_ReloadSetting();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_ReloadShop):
                    {
                        A2M_ReloadShop p = new A2M_ReloadShop();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_ReloadServerValue):
                    {
                        A2M_ReloadServerValue p = new A2M_ReloadServerValue();
                        p.Unpack(binary);
                        return p;
                    }
                // A2M_DailyReset is built and returned like the rest. This method changes no state
                // beyond the new object.
                case (ProtocolID.A2M_DailyReset):
                    {
                        A2M_DailyReset p = new A2M_DailyReset();
                        p.Unpack(binary);
                        return p;
                    }
                // M2A_RequestCommonVitem writes Vitem with a lower-case i, unlike DB_VItem_DATA.
                // Each label must keep its own spelling.
                case (ProtocolID.M2A_RequestCommonVitem):
                    {
                        M2A_RequestCommonVitem p = new M2A_RequestCommonVitem();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_RequestCommonVitem):
                    {
                        A2M_RequestCommonVitem p = new A2M_RequestCommonVitem();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_SendTutorFlag):
                    {
                        C2M_SendTutorFlag p = new C2M_SendTutorFlag();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_SendTutorFlag):
                    {
                        M2C_SendTutorFlag p = new M2C_SendTutorFlag();
                        p.Unpack(binary);
                        return p;
                    }
                // Disconnect is decoded here only when its ID leads the buffer. The method then
                // returns the object and closes or changes nothing.
                case (ProtocolID.Disconnect):
                    {
                        Disconnect p = new Disconnect();
                        p.Unpack(binary);
                        return p;
                    }
                // PVP messages start here.
                case (ProtocolID.PVPHeroInfo):
                    {
                        // PVPHeroInfo and ActivityPVPInfo have no prefix and are built like any
                        // other message. DB_PVP_DATA after them is another separate class.
                        PVPHeroInfo p = new PVPHeroInfo();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.ActivityPVPInfo):
                    {
                        ActivityPVPInfo p = new ActivityPVPInfo();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.DB_PVP_DATA):
                    {
                        DB_PVP_DATA p = new DB_PVP_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                // GetPVPFight and StartPVPFight are different stems. GetPVPFight has two cases
                // here and StartPVPFight has four.
                case (ProtocolID.C2M_GetPVPFight):
                    {
                        C2M_GetPVPFight p = new C2M_GetPVPFight();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_GetPVPFight):
                    {
                        M2C_GetPVPFight p = new M2C_GetPVPFight();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_StartPVPFight):
                    {
                        C2M_StartPVPFight p = new C2M_StartPVPFight();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_StartPVPFight):
                    {
                        M2A_StartPVPFight p = new M2A_StartPVPFight();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_StartPVPFight):
                    {
                        A2M_StartPVPFight p = new A2M_StartPVPFight();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_StartPVPFight):
                    {
                        M2C_StartPVPFight p = new M2C_StartPVPFight();
                        p.Unpack(binary);
                        return p;
                    }
                // M2A_PVPFightResult and its A2M_ and M2C_ partners make a three-case group.
                // BattleResultGet among the battle cases is unrelated.
                case (ProtocolID.M2A_PVPFightResult):
                    {
                        M2A_PVPFightResult p = new M2A_PVPFightResult();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_PVPFightResult):
                    {
                        A2M_PVPFightResult p = new A2M_PVPFightResult();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_PVPFightResult):
                    {
                        M2C_PVPFightResult p = new M2C_PVPFightResult();
                        p.Unpack(binary);
                        return p;
                    }
                // GetBattlePlayer, GetPVPRank, GetPVPAllRank and GetTreasureChest follow as
                // four-case groups in the order C2M_, M2A_, A2M_, M2C_.
                case (ProtocolID.C2M_GetBattlePlayer):
                    {
                        C2M_GetBattlePlayer p = new C2M_GetBattlePlayer();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_GetBattlePlayer):
                    {
                        M2A_GetBattlePlayer p = new M2A_GetBattlePlayer();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_GetBattlePlayer):
                    {
                        A2M_GetBattlePlayer p = new A2M_GetBattlePlayer();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_GetBattlePlayer):
                    {
                        M2C_GetBattlePlayer p = new M2C_GetBattlePlayer();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_GetPVPRank and C2M_GetPVPAllRank differ by one word and are separate IDs, so
                // a GetPVPAllRank buffer never decodes through GetPVPRank's class here.
                case (ProtocolID.C2M_GetPVPRank):
                    {
                        C2M_GetPVPRank p = new C2M_GetPVPRank();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_GetPVPRank):
                    {
                        M2A_GetPVPRank p = new M2A_GetPVPRank();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_GetPVPRank):
                    {
                        A2M_GetPVPRank p = new A2M_GetPVPRank();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_GetPVPRank):
                    {
                        M2C_GetPVPRank p = new M2C_GetPVPRank();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_GetPVPAllRank):
                    {
                        C2M_GetPVPAllRank p = new C2M_GetPVPAllRank();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_GetPVPAllRank):
                    {
                        M2A_GetPVPAllRank p = new M2A_GetPVPAllRank();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_GetPVPAllRank):
                    {
                        A2M_GetPVPAllRank p = new A2M_GetPVPAllRank();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_GetPVPAllRank):
                    {
                        M2C_GetPVPAllRank p = new M2C_GetPVPAllRank();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_GetTreasureChest is separate from C2M_GetExploreTreasure and
                // DB_TREASURE_DATA, and only its own ID reaches this block.
                case (ProtocolID.C2M_GetTreasureChest):
                    {
                        C2M_GetTreasureChest p = new C2M_GetTreasureChest();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_GetTreasureChest):
                    {
                        M2A_GetTreasureChest p = new M2A_GetTreasureChest();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_GetTreasureChest):
                    {
                        A2M_GetTreasureChest p = new A2M_GetTreasureChest();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_GetTreasureChest):
                    {
                        M2C_GetTreasureChest p = new M2C_GetTreasureChest();
                        p.Unpack(binary);
                        return p;
                    }
                // Switch-commodity messages start here.
                case (ProtocolID.DB_SWITCH_COMMODITY_DATA):
                    {
                        // DB_SWITCH_COMMODITY_DATA starts the switch-commodity cases. Its class is
                        // separate from DB_COMMODITY_DATA, so the two records are read by
                        // different Unpack methods.
                        DB_SWITCH_COMMODITY_DATA p = new DB_SWITCH_COMMODITY_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                // GetSwitchCommodityDatas and SwitchCommodity are four-case groups. SwitchFragment
                // after them has C2M_ and M2C_ cases.
                case (ProtocolID.C2M_GetSwitchCommodityDatas):
                    {
                        C2M_GetSwitchCommodityDatas p = new C2M_GetSwitchCommodityDatas();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_GetSwitchCommodityDatas):
                    {
                        M2A_GetSwitchCommodityDatas p = new M2A_GetSwitchCommodityDatas();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_GetSwitchCommodityDatas):
                    {
                        A2M_GetSwitchCommodityDatas p = new A2M_GetSwitchCommodityDatas();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_GetSwitchCommodityDatas):
                    {
                        M2C_GetSwitchCommodityDatas p = new M2C_GetSwitchCommodityDatas();
                        p.Unpack(binary);
                        return p;
                    }
                // Trace: a C2M_SwitchCommodity ID builds that class. C2M_BuyCommodity from the
                // earlier commodity cases is built only for its own ID.
                case (ProtocolID.C2M_SwitchCommodity):
                    {
                        C2M_SwitchCommodity p = new C2M_SwitchCommodity();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_SwitchCommodity):
                    {
                        M2A_SwitchCommodity p = new M2A_SwitchCommodity();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_SwitchCommodity):
                    {
                        A2M_SwitchCommodity p = new A2M_SwitchCommodity();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_SwitchCommodity):
                    {
                        M2C_SwitchCommodity p = new M2C_SwitchCommodity();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_SwitchFragment and C2M_UseFragmentItem share the word Fragment but nothing
                // else here.
                case (ProtocolID.C2M_SwitchFragment):
                    {
                        C2M_SwitchFragment p = new C2M_SwitchFragment();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_SwitchFragment):
                    {
                        M2C_SwitchFragment p = new M2C_SwitchFragment();
                        p.Unpack(binary);
                        return p;
                    }
                // Tower messages start here.
                case (ProtocolID.DB_TOWER_BOSS_DATA):
                    {
                        // DB_TOWER_BOSS_DATA and DB_TOWER_PLAYER_DATA are two records.
                        // TowerBattleInfo among the battle cases is a third tower-named class with
                        // its own ID.
                        DB_TOWER_BOSS_DATA p = new DB_TOWER_BOSS_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.DB_TOWER_PLAYER_DATA):
                    {
                        DB_TOWER_PLAYER_DATA p = new DB_TOWER_PLAYER_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                // GetTowerData, SetTowerPlayer, GetTowerSupporterDatas and GetTowerRankingData are
                // four-case groups. CreateTowerBattle, TowerBattleEnd and TowerBossDeath have two
                // cases each.
                case (ProtocolID.C2M_GetTowerData):
                    {
                        C2M_GetTowerData p = new C2M_GetTowerData();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_GetTowerData):
                    {
                        M2A_GetTowerData p = new M2A_GetTowerData();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_GetTowerData):
                    {
                        A2M_GetTowerData p = new A2M_GetTowerData();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_GetTowerData):
                    {
                        M2C_GetTowerData p = new M2C_GetTowerData();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_SetTowerPlayer and DB_TOWER_PLAYER_DATA are separate IDs, and building one
                // never fills the other.
                case (ProtocolID.C2M_SetTowerPlayer):
                    {
                        C2M_SetTowerPlayer p = new C2M_SetTowerPlayer();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_SetTowerPlayer):
                    {
                        M2A_SetTowerPlayer p = new M2A_SetTowerPlayer();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_SetTowerPlayer):
                    {
                        A2M_SetTowerPlayer p = new A2M_SetTowerPlayer();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_SetTowerPlayer):
                    {
                        M2C_SetTowerPlayer p = new M2C_SetTowerPlayer();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_GetTowerSupporterDatas):
                    {
                        C2M_GetTowerSupporterDatas p = new C2M_GetTowerSupporterDatas();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_GetTowerSupporterDatas):
                    {
                        M2A_GetTowerSupporterDatas p = new M2A_GetTowerSupporterDatas();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_GetTowerSupporterDatas):
                    {
                        A2M_GetTowerSupporterDatas p = new A2M_GetTowerSupporterDatas();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_GetTowerSupporterDatas):
                    {
                        M2C_GetTowerSupporterDatas p = new M2C_GetTowerSupporterDatas();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_CreateTowerBattle):
                    {
                        M2A_CreateTowerBattle p = new M2A_CreateTowerBattle();
                        p.Unpack(binary);
                        return p;
                    }
                // Trace: an A2M_CreateTowerBattle ID matches this label, builds an
                // A2M_CreateTowerBattle, and returns it. M2A_CreateTowerBattle just above is built
                // only for its own ID.
                case (ProtocolID.A2M_CreateTowerBattle):
                    {
                        A2M_CreateTowerBattle p = new A2M_CreateTowerBattle();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_TowerBattleEnd):
                    {
                        M2A_TowerBattleEnd p = new M2A_TowerBattleEnd();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_TowerBattleEnd):
                    {
                        A2M_TowerBattleEnd p = new A2M_TowerBattleEnd();
                        p.Unpack(binary);
                        return p;
                    }
                // A2M_TowerBossDeath and M2C_TowerBossDeath pair A2M_ with M2C_. The switch does
                // not care which prefixes a stem uses.
                case (ProtocolID.A2M_TowerBossDeath):
                    {
                        A2M_TowerBossDeath p = new A2M_TowerBossDeath();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_TowerBossDeath):
                    {
                        M2C_TowerBossDeath p = new M2C_TowerBossDeath();
                        p.Unpack(binary);
                        return p;
                    }
                // GetTowerRankingData closes the tower cases. Its four classes are separate from
                // the PVP and world boss rank types.
                case (ProtocolID.C2M_GetTowerRankingData):
                    {
                        C2M_GetTowerRankingData p = new C2M_GetTowerRankingData();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_GetTowerRankingData):
                    {
                        M2A_GetTowerRankingData p = new M2A_GetTowerRankingData();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_GetTowerRankingData):
                    {
                        A2M_GetTowerRankingData p = new A2M_GetTowerRankingData();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_GetTowerRankingData):
                    {
                        M2C_GetTowerRankingData p = new M2C_GetTowerRankingData();
                        p.Unpack(binary);
                        return p;
                    }
                // Town and tech messages start here.
                case (ProtocolID.DB_TOWN_DATA):
                    {
                        // DB_TOWN_DATA and DB_TOWN_TREASURE_DATA are two records.
                        // M2C_UpdateTownData among the session cases is a third class.
                        DB_TOWN_DATA p = new DB_TOWN_DATA();
                        // Two calls that decode town records at the same time each work on their
                        // own new object, and this method itself holds no shared field between
                        // them.
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.DB_TOWN_TREASURE_DATA):
                    {
                        DB_TOWN_TREASURE_DATA p = new DB_TOWN_TREASURE_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                // DB_TECH_DATA, TechCmd and LabResultInfo are separate IDs. TechCmd has no prefix
                // and is handled like ExploreCmd.
                case (ProtocolID.DB_TECH_DATA):
                    {
                        DB_TECH_DATA p = new DB_TECH_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.TechCmd):
                    {
                        TechCmd p = new TechCmd();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.LabResultInfo):
                    {
                        LabResultInfo p = new LabResultInfo();
                        p.Unpack(binary);
                        return p;
                    }
                // SetTownMonster, AttackTownMonster and VisitFriendTown are C2M_ and M2C_ pairs:
                // three stems, six labels, six classes.
                case (ProtocolID.C2M_SetTownMonster):
                    {
                        C2M_SetTownMonster p = new C2M_SetTownMonster();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_SetTownMonster):
                    {
                        M2C_SetTownMonster p = new M2C_SetTownMonster();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_AttackTownMonster):
                    {
                        C2M_AttackTownMonster p = new C2M_AttackTownMonster();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_AttackTownMonster):
                    {
                        M2C_AttackTownMonster p = new M2C_AttackTownMonster();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_VisitFriendTown has no tie to the friend cases earlier. It is one label with
                // its own class.
                case (ProtocolID.C2M_VisitFriendTown):
                    {
                        C2M_VisitFriendTown p = new C2M_VisitFriendTown();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_VisitFriendTown):
                    {
                        M2C_VisitFriendTown p = new M2C_VisitFriendTown();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_TechLevelUp and the TechReset pair are separate IDs, so a TechLevelUp buffer
                // is not read with the TechReset layout.
                case (ProtocolID.C2M_TechLevelUp):
                    {
                        C2M_TechLevelUp p = new C2M_TechLevelUp();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_TechReset):
                    {
                        C2M_TechReset p = new C2M_TechReset();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_TechReset):
                    {
                        M2C_TechReset p = new M2C_TechReset();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_TakeSecretLab pairs by name with M2C_TakeSecretLabResult, whose name adds
                // Result. The two are different labels and classes.
                case (ProtocolID.C2M_TakeSecretLab):
                    {
                        C2M_TakeSecretLab p = new C2M_TakeSecretLab();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_TakeSecretLabResult):
                    {
                        M2C_TakeSecretLabResult p = new M2C_TakeSecretLabResult();
                        p.Unpack(binary);
                        return p;
                    }
                // World boss messages start here. Each group keeps separate IDs for regular and
                // activity variants, so both must be added together.
                case (ProtocolID.DB_WORLDBOSS_DATA):
                    {
                        // DB_WORLDBOSS_DATA and DB_WORLD_MONSTER_BOSS_DATA are two records with
                        // differently spelled names, and each has its own label and class.
                        DB_WORLDBOSS_DATA p = new DB_WORLDBOSS_DATA();
                        // This Unpack call is the only code in the block that reads the buffer
                        // past the ID. The switch takes nothing more from it.
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.DB_WORLD_MONSTER_BOSS_DATA):
                    {
                        DB_WORLD_MONSTER_BOSS_DATA p = new DB_WORLD_MONSTER_BOSS_DATA();
                        p.Unpack(binary);
                        return p;
                    }
                // Here the regular and activity cases alternate, C2M_UpdateWorldBoss and then
                // C2M_UpdateActivityWorldBoss. The alternation is only an ordering and does not
                // link the two at run time.
                case (ProtocolID.C2M_UpdateWorldBoss):
                    {
                        C2M_UpdateWorldBoss p = new C2M_UpdateWorldBoss();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_UpdateActivityWorldBoss):
                    {
                        C2M_UpdateActivityWorldBoss p = new C2M_UpdateActivityWorldBoss();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_UpdateWorldBoss):
                    {
                        M2A_UpdateWorldBoss p = new M2A_UpdateWorldBoss();
                        p.Unpack(binary);
                        return p;
                    }
                // Trace: an M2A_UpdateActivityWorldBoss ID does not match M2A_UpdateWorldBoss
                // above. It builds an M2A_UpdateActivityWorldBoss in this block and returns it.
                case (ProtocolID.M2A_UpdateActivityWorldBoss):
                    {
                        M2A_UpdateActivityWorldBoss p = new M2A_UpdateActivityWorldBoss();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_UpdateWorldBoss):
                    {
                        A2M_UpdateWorldBoss p = new A2M_UpdateWorldBoss();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_UpdateActivityWorldBoss):
                    {
                        A2M_UpdateActivityWorldBoss p = new A2M_UpdateActivityWorldBoss();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_UpdateWorldBoss):
                    {
                        M2C_UpdateWorldBoss p = new M2C_UpdateWorldBoss();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_UpdateActivityWorldBoss):
                    {
                        M2C_UpdateActivityWorldBoss p = new M2C_UpdateActivityWorldBoss();
                        p.Unpack(binary);
                        return p;
                    }
                // GetWorldBossRank and GetActivityWorldBossRank are two four-case groups in the
                // order C2M_, M2A_, A2M_, M2C_: eight IDs, eight classes.
                case (ProtocolID.C2M_GetWorldBossRank):
                    {
                        C2M_GetWorldBossRank p = new C2M_GetWorldBossRank();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_GetWorldBossRank):
                    {
                        M2A_GetWorldBossRank p = new M2A_GetWorldBossRank();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_GetWorldBossRank):
                    {
                        A2M_GetWorldBossRank p = new A2M_GetWorldBossRank();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_GetWorldBossRank):
                    {
                        M2C_GetWorldBossRank p = new M2C_GetWorldBossRank();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.C2M_GetActivityWorldBossRank):
                    {
                        C2M_GetActivityWorldBossRank p = new C2M_GetActivityWorldBossRank();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_GetActivityWorldBossRank):
                    {
                        M2A_GetActivityWorldBossRank p = new M2A_GetActivityWorldBossRank();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_GetActivityWorldBossRank):
                    {
                        A2M_GetActivityWorldBossRank p = new A2M_GetActivityWorldBossRank();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_GetActivityWorldBossRank):
                    {
                        M2C_GetActivityWorldBossRank p = new M2C_GetActivityWorldBossRank();
                        p.Unpack(binary);
                        return p;
                    }
                // C2M_ActivityWorldBossResume and its M2C_ partner are a two-case pair built like
                // the others.
                case (ProtocolID.C2M_ActivityWorldBossResume):
                    {
                        C2M_ActivityWorldBossResume p = new C2M_ActivityWorldBossResume();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2C_ActivityWorldBossResume):
                    {
                        M2C_ActivityWorldBossResume p = new M2C_ActivityWorldBossResume();
                        p.Unpack(binary);
                        return p;
                    }
                // M2A_LastKillerBoss is a single M2A_ case, and the method only builds and unpacks
                // it.
                case (ProtocolID.M2A_LastKillerBoss):
                    {
                        M2A_LastKillerBoss p = new M2A_LastKillerBoss();
                        p.Unpack(binary);
                        return p;
                    }
                // M2A_UpdateBattleWorldBoss and A2M_UpdateBattleWorldBoss are separate from
                // UpdateWorldBoss, because the word Battle makes them different labels.
                case (ProtocolID.M2A_UpdateBattleWorldBoss):
                    {
                        M2A_UpdateBattleWorldBoss p = new M2A_UpdateBattleWorldBoss();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.A2M_UpdateBattleWorldBoss):
                    {
                        A2M_UpdateBattleWorldBoss p = new A2M_UpdateBattleWorldBoss();
                        p.Unpack(binary);
                        return p;
                    }
                // M2A_AddActivityWorldBossTimes and M2A_AddActivityWorldBossScore differ only in
                // their last word and are separate IDs.
                case (ProtocolID.M2A_AddActivityWorldBossTimes):
                    {
                        M2A_AddActivityWorldBossTimes p = new M2A_AddActivityWorldBossTimes();
                        p.Unpack(binary);
                        return p;
                    }
                case (ProtocolID.M2A_AddActivityWorldBossScore):
                    {
                        M2A_AddActivityWorldBossScore p = new M2A_AddActivityWorldBossScore();
                        p.Unpack(binary);
                        return p;
                    }
                // To add a type, give it a ProtocolID member and copy one of these three-line
                // blocks with the new name in the label, the declaration and the `new`. If the
                // label is left out, the ID skips every block.
                case (ProtocolID.C2M_PayAddChallengeNum):
                    {
                        C2M_PayAddChallengeNum p = new C2M_PayAddChallengeNum();
                        p.Unpack(binary);
                        return p;
                    }
                // M2C_PayAddChallengeNum is built like every other type. Its case is the last
                // label, but labels are matched by value, so being last gives it no special role.
                case (ProtocolID.M2C_PayAddChallengeNum):
                    {
                        M2C_PayAddChallengeNum p = new M2C_PayAddChallengeNum();
                        p.Unpack(binary);
                        // This is the last return inside the switch. The code after the switch
                        // runs only for an ID that matched no label, and then Unpack is not
                        // called.
                        return p;
                    }
            }
            // This is reached for any ID with no case above. The returned base object has not been
            // filled from the bytes, and callers can only spot this by its type, not by a null
            // check.
            return new ProtocolBase();
        }
    } 

}
