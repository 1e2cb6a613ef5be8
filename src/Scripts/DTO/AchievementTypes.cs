/// <summary>
/// Enumerates achievement identifiers, whose implicit values count from 0 in declaration order;
/// CLEAN_OPTIONAL_MOLD is 0 and DROWN_FLY, set by BzzController when the fly turns sticky, is 5.
/// Inserting or reordering members shifts every later value.
/// </summary>
public class AchievementTypes
{
    public enum AchievementType 
    { 
        CLEAN_OPTIONAL_MOLD,     //0
        ENTER_HOUSE, 
        UNLOCK_DECOR_ROOM, 
        UPGRADE_ONE_TOOL,
        REPLACE_STICKER, 
        DROWN_FLY,
        BURN_COCKROACH, 
        USE_ALL_TOOLS, 
        SECONDARY_ONLY,
        GACHAPON_25,

        LEVEL1_IDLE,
        PLAY_5_CDS,
        WATER_ALL_FLOWERS, 
        FIND_ALL_COLLECTIBLES,
        OPEN_ALL_BOXES,
        FLAME_RICE,
        FIND_ALL_CASSETTES,
        FIND_ALL_STICKERS,
        FIND_ALL_TOYS,
        FINISH_STORY,
        REPLAY_LEVEL,
        BUY_ONE_TOOL,
        BUY_ALL_TOOLS,
        UPGRADE_ALL_TOOLS,
        COLLECT_100_COINS, 
        COLLECT_5000_FRESHCASH, 
        SPEND_1000_FRESHCASH, 
    }
}
