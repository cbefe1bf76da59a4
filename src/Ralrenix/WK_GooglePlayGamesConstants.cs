/*
 * Holds string identifiers named for achievements and leaderboards, 62 in all, grouped only by
 * name prefix and not by declaration order. Because every member is a const, its value is copied
 * into calling code at compile time, so changing one means rebuilding each assembly that reads it.
 * The constants hold no logic, and nothing here links one entry to another.
 */
namespace Ralrenix
{
    /// <summary>
    /// Static and holding only constants, so it is never instantiated; callers read members as
    /// WK_GooglePlayGamesConstants.name.
    /// </summary>
    public static class WK_GooglePlayGamesConstants
    {
        /// <summary>
        /// Sixteen constants end in _gold, one per challenge such as cutoff, eight_ball or
        /// bad_luck, and they are scattered through the list rather than kept together.
        /// </summary>
        public const string achievement_cutoff_gold = "PLACEHOLDER_ACHIEVEMENT_CUTOFF_GOLD";
        /// <summary>
        /// The only leaderboard not named for a track; every other leaderboard here comes as a
        /// best_time and top_score pair.
        /// </summary>
        public const string leaderboard_skill_level_highscore = "PLACEHOLDER_LEADERBOARD_SKILL_LEVEL_HIGHSCORE";
        /// <summary>
        /// Four achievements carry neither a level number nor a gold suffix: pennywise, no_passing,
        /// intact and fast_lane.
        /// </summary>
        public const string achievement_pennywise = "PLACEHOLDER_ACHIEVEMENT_PENNYWISE";
        /// <summary>
        /// Eight tracks each have exactly one best_time and one top_score leaderboard: downhill,
        /// nighthills, alpine_racing, nightlife, alpine_foothills, baboo_city, neon_highway and
        /// coast_city, for sixteen track leaderboards in all.
        /// </summary>
        public const string leaderboard_best_time_downhill = "PLACEHOLDER_LEADERBOARD_BEST_TIME_DOWNHILL";
        public const string achievement_eight_ball_gold = "PLACEHOLDER_ACHIEVEMENT_EIGHT_BALL_GOLD";
        public const string leaderboard_top_score_nighthills = "PLACEHOLDER_LEADERBOARD_TOP_SCORE_NIGHTHILLS";
        public const string achievement_no_passing = "PLACEHOLDER_ACHIEVEMENT_NO_PASSING";
        public const string leaderboard_best_time_alpine_racing = "PLACEHOLDER_LEADERBOARD_BEST_TIME_ALPINE_RACING";
        public const string leaderboard_top_score_nightlife = "PLACEHOLDER_LEADERBOARD_TOP_SCORE_NIGHTLIFE";
        public const string achievement_whipping_boy_gold = "PLACEHOLDER_ACHIEVEMENT_WHIPPING_BOY_GOLD";
        public const string achievement_left_behind_gold = "PLACEHOLDER_ACHIEVEMENT_LEFT_BEHIND_GOLD";
        public const string achievement_fallen_gold = "PLACEHOLDER_ACHIEVEMENT_FALLEN_GOLD";
        public const string leaderboard_top_score_alpine_foothills = "PLACEHOLDER_LEADERBOARD_TOP_SCORE_ALPINE_FOOTHILLS";
        /// <summary>
        /// achievement_level_1 through achievement_level_20 are all present, one each, but declared
        /// out of numeric order, so find a level by its name rather than by position.
        /// </summary>
        public const string achievement_level_17 = "PLACEHOLDER_ACHIEVEMENT_LEVEL_17";
        public const string achievement_level_10 = "PLACEHOLDER_ACHIEVEMENT_LEVEL_10";
        public const string leaderboard_top_score_baboo_city = "PLACEHOLDER_LEADERBOARD_TOP_SCORE_BABOO_CITY";
        public const string achievement_level_11 = "PLACEHOLDER_ACHIEVEMENT_LEVEL_11";
        public const string achievement_level_12 = "PLACEHOLDER_ACHIEVEMENT_LEVEL_12";
        public const string achievement_level_13 = "PLACEHOLDER_ACHIEVEMENT_LEVEL_13";
        public const string achievement_target_gold = "PLACEHOLDER_ACHIEVEMENT_TARGET_GOLD";
        public const string achievement_level_14 = "PLACEHOLDER_ACHIEVEMENT_LEVEL_14";
        public const string achievement_multiplayer_party_ii = "PLACEHOLDER_ACHIEVEMENT_MULTIPLAYER_PARTY_II";
        public const string achievement_level_15 = "PLACEHOLDER_ACHIEVEMENT_LEVEL_15";
        public const string achievement_multiplayer_party_v = "PLACEHOLDER_ACHIEVEMENT_MULTIPLAYER_PARTY_V";
        public const string leaderboard_best_time_baboo_city = "PLACEHOLDER_LEADERBOARD_BEST_TIME_BABOO_CITY";
        public const string achievement_level_16 = "PLACEHOLDER_ACHIEVEMENT_LEVEL_16";
        public const string achievement_careful_gold = "PLACEHOLDER_ACHIEVEMENT_CAREFUL_GOLD";
        public const string leaderboard_top_score_neon_highway = "PLACEHOLDER_LEADERBOARD_TOP_SCORE_NEON_HIGHWAY";
        public const string achievement_offroad_gold = "PLACEHOLDER_ACHIEVEMENT_OFFROAD_GOLD";
        public const string leaderboard_top_score_downhill = "PLACEHOLDER_LEADERBOARD_TOP_SCORE_DOWNHILL";
        public const string achievement_level_18 = "PLACEHOLDER_ACHIEVEMENT_LEVEL_18";
        public const string achievement_multiplayer_party_iv = "PLACEHOLDER_ACHIEVEMENT_MULTIPLAYER_PARTY_IV";
        public const string achievement_flying_machine_gold = "PLACEHOLDER_ACHIEVEMENT_FLYING_MACHINE_GOLD";
        public const string achievement_level_19 = "PLACEHOLDER_ACHIEVEMENT_LEVEL_19";
        public const string leaderboard_best_time_neon_highway = "PLACEHOLDER_LEADERBOARD_BEST_TIME_NEON_HIGHWAY";
        public const string achievement_haste_gold = "PLACEHOLDER_ACHIEVEMENT_HASTE_GOLD";
        public const string leaderboard_best_time_nightlife = "PLACEHOLDER_LEADERBOARD_BEST_TIME_NIGHTLIFE";
        public const string achievement_chaos_gold = "PLACEHOLDER_ACHIEVEMENT_CHAOS_GOLD";
        public const string achievement_bumper_car_gold = "PLACEHOLDER_ACHIEVEMENT_BUMPER_CAR_GOLD";
        public const string leaderboard_best_time_nighthills = "PLACEHOLDER_LEADERBOARD_BEST_TIME_NIGHTHILLS";
        /// <summary>
        /// Levels 8 down to 2 appear here in descending order, with 1, 9 and 20 following a few
        /// lines later.
        /// </summary>
        public const string achievement_level_8 = "PLACEHOLDER_ACHIEVEMENT_LEVEL_8";
        public const string achievement_level_7 = "PLACEHOLDER_ACHIEVEMENT_LEVEL_7";
        public const string achievement_level_6 = "PLACEHOLDER_ACHIEVEMENT_LEVEL_6";
        public const string achievement_level_5 = "PLACEHOLDER_ACHIEVEMENT_LEVEL_5";
        public const string achievement_level_4 = "PLACEHOLDER_ACHIEVEMENT_LEVEL_4";
        public const string achievement_level_3 = "PLACEHOLDER_ACHIEVEMENT_LEVEL_3";
        public const string achievement_level_2 = "PLACEHOLDER_ACHIEVEMENT_LEVEL_2";
        public const string leaderboard_best_time_alpine_foothills = "PLACEHOLDER_LEADERBOARD_BEST_TIME_ALPINE_FOOTHILLS";
        public const string achievement_backfire_gold = "PLACEHOLDER_ACHIEVEMENT_BACKFIRE_GOLD";
        public const string achievement_level_1 = "PLACEHOLDER_ACHIEVEMENT_LEVEL_1";
        public const string achievement_level_9 = "PLACEHOLDER_ACHIEVEMENT_LEVEL_9";
        public const string achievement_level_20 = "PLACEHOLDER_ACHIEVEMENT_LEVEL_20";
        public const string leaderboard_top_score_alpine_racing = "PLACEHOLDER_LEADERBOARD_TOP_SCORE_ALPINE_RACING";
        public const string leaderboard_top_score_coast_city = "PLACEHOLDER_LEADERBOARD_TOP_SCORE_COAST_CITY";
        public const string achievement_intact = "PLACEHOLDER_ACHIEVEMENT_INTACT";
        public const string achievement_multiplayer_party_iii = "PLACEHOLDER_ACHIEVEMENT_MULTIPLAYER_PARTY_III";
        public const string leaderboard_best_time_coast_city = "PLACEHOLDER_LEADERBOARD_BEST_TIME_COAST_CITY";
        public const string achievement_multiplayer_party_i = "PLACEHOLDER_ACHIEVEMENT_MULTIPLAYER_PARTY_I";
        public const string achievement_trapper_gold = "PLACEHOLDER_ACHIEVEMENT_TRAPPER_GOLD";
        public const string achievement_fast_lane = "PLACEHOLDER_ACHIEVEMENT_FAST_LANE";
        public const string achievement_battery_tiger_gold = "PLACEHOLDER_ACHIEVEMENT_BATTERY_TIGER_GOLD";
        public const string achievement_bad_luck_gold = "PLACEHOLDER_ACHIEVEMENT_BAD_LUCK_GOLD";
    }
}
