/// <summary>
/// Holds Google Play Games achievement and leaderboard identifiers as string constants, one per
/// entry. Each constant's name describes the entry and its value is the opaque ID. Entries are not
/// sorted: tiers of one series and the four leaderboard IDs are scattered among the achievements.
/// Because the values are const, they are compiled into each call site, so changing one requires
/// rebuilding the callers.
/// </summary>
public static class GPGSIds {
    /// <summary>
    /// Master cat tiers are the unsuffixed master_cat base plus ii, iii, iv and v; there is no
    /// master_cat_i constant.
    /// </summary>
    public const string achievement_master_cat_iv = "CgkI6YOMn6oREAIQSw";
    /// <summary>
    /// Five achievements have a _boss twin: first_victory, wicked_sick, mega_destruction,
    /// destruction_spree and awesome.
    /// </summary>
    public const string achievement_first_victory_boss = "CgkI6YOMn6oREAIQHg";
    /// <summary>
    /// Spider follows the master cat pattern: an unsuffixed spider base, then ii to v, with no
    /// spider_i.
    /// </summary>
    public const string achievement_spider_ii = "CgkI6YOMn6oREAIQTg";
    public const string achievement_master_cat_iii = "CgkI6YOMn6oREAIQSg";
    /// <summary>
    /// Winter is coming has all five tiers, i to v, declared out of order.
    /// </summary>
    public const string achievement_winter_is_coming_i = "CgkI6YOMn6oREAIQDQ";
    /// <summary>
    /// Fever tiers i to v are all present.
    /// </summary>
    public const string achievement_fever_ii = "CgkI6YOMn6oREAIQRA";
    /// <summary>
    /// Card collector tiers i to v are all present.
    /// </summary>
    public const string achievement_card_collector_iii = "CgkI6YOMn6oREAIQFw";
    /// <summary>
    /// greedy_weldarix stands alone, with no tiers and no boss twin.
    /// </summary>
    public const string achievement_greedy_weldarix = "CgkI6YOMn6oREAIQAA";
    public const string achievement_mega_destruction = "CgkI6YOMn6oREAIQGw";
    /// <summary>
    /// Sheepherder has the full i to v set.
    /// </summary>
    public const string achievement_sheepherder_ii = "CgkI6YOMn6oREAIQJQ";
    public const string achievement_spider_iv = "CgkI6YOMn6oREAIQUA";
    /// <summary>
    /// Leaderboard IDs share this class with achievements; this is one of four, alongside
    /// machu_picchu and the two easter_island variants.
    /// </summary>
    public const string leaderboard_egypt = "CgkI6YOMn6oREAIQAQ";
    public const string achievement_fever_iv = "CgkI6YOMn6oREAIQRg";
    public const string achievement_winter_is_coming_v = "CgkI6YOMn6oREAIQLA";
    /// <summary>
    /// Crystal hunter tiers i to v are all present.
    /// </summary>
    public const string achievement_crystal_hunter_iv = "CgkI6YOMn6oREAIQFA";
    /// <summary>
    /// Zookeeper has tiers i to iv only; no zookeeper_v constant is declared.
    /// </summary>
    public const string achievement_zookeeper_iv = "CgkI6YOMn6oREAIQJA";
    public const string achievement_sheepherder_iv = "CgkI6YOMn6oREAIQJw";
    public const string achievement_spider_v = "CgkI6YOMn6oREAIQUQ";
    public const string achievement_sheepherder_iii = "CgkI6YOMn6oREAIQJg";
    public const string achievement_first_victory = "CgkI6YOMn6oREAIQBg";
    public const string achievement_wicked_sick = "CgkI6YOMn6oREAIQHA";
    public const string achievement_spider = "CgkI6YOMn6oREAIQTQ";
    /// <summary>
    /// around_the_world has no tiered siblings.
    /// </summary>
    public const string achievement_around_the_world = "CgkI6YOMn6oREAIQEQ";
    public const string achievement_card_collector_v = "CgkI6YOMn6oREAIQGQ";
    /// <summary>
    /// Wreckit tiers i to v are all present.
    /// </summary>
    public const string achievement_wreckit_ii = "CgkI6YOMn6oREAIQMQ";
    /// <summary>
    /// Twister tiers i to v are all present.
    /// </summary>
    public const string achievement_twister_i = "CgkI6YOMn6oREAIQDg";
    public const string achievement_twister_iii = "CgkI6YOMn6oREAIQLg";
    public const string achievement_awesome_boss = "CgkI6YOMn6oREAIQIQ";
    public const string achievement_fever_i = "CgkI6YOMn6oREAIQQw";
    public const string leaderboard_machu_picchu = "CgkI6YOMn6oREAIQCg";
    public const string achievement_wreckit_iv = "CgkI6YOMn6oREAIQMw";
    public const string achievement_twister_v = "CgkI6YOMn6oREAIQMA";
    public const string achievement_destruction_spree = "CgkI6YOMn6oREAIQGg";
    public const string achievement_fever_v = "CgkI6YOMn6oREAIQRw";
    /// <summary>
    /// King destroyer tiers i to v are all present.
    /// </summary>
    public const string achievement_king_destroyer_ii = "CgkI6YOMn6oREAIQPw";
    public const string achievement_crystal_hunter_iii = "CgkI6YOMn6oREAIQEw";
    /// <summary>
    /// Paired with achievement_full_marathon; neither has tiers.
    /// </summary>
    public const string achievement_half_marathon = "CgkI6YOMn6oREAIQAw";
    public const string achievement_king_destroyer_iv = "CgkI6YOMn6oREAIQQQ";
    public const string achievement_master_cat = "CgkI6YOMn6oREAIQSA";
    public const string achievement_crystal_hunter_v = "CgkI6YOMn6oREAIQFQ";
    /// <summary>
    /// Easter island has separate night and day leaderboards.
    /// </summary>
    public const string leaderboard_easter_island_night = "CgkI6YOMn6oREAIQUg";
    public const string achievement_sheepherder_i = "CgkI6YOMn6oREAIQDA";
    public const string achievement_winter_is_coming_ii = "CgkI6YOMn6oREAIQKQ";
    public const string achievement_crystal_hunter_ii = "CgkI6YOMn6oREAIQEg";
    public const string achievement_king_destroyer_i = "CgkI6YOMn6oREAIQPg";
    /// <summary>
    /// Task manic tiers i to v are all present.
    /// </summary>
    public const string achievement_task_manic_ii = "CgkI6YOMn6oREAIQOg";
    public const string achievement_master_cat_v = "CgkI6YOMn6oREAIQTA";
    public const string achievement_task_manic_i = "CgkI6YOMn6oREAIQOQ";
    public const string achievement_winter_is_coming_iv = "CgkI6YOMn6oREAIQKw";
    public const string achievement_king_destroyer_v = "CgkI6YOMn6oREAIQQg";
    public const string achievement_task_manic_iv = "CgkI6YOMn6oREAIQPA";
    public const string achievement_task_manic_v = "CgkI6YOMn6oREAIQPQ";
    public const string achievement_zookeeper_i = "CgkI6YOMn6oREAIQCw";
    /// <summary>
    /// Bzz tiers i to v are all present.
    /// </summary>
    public const string achievement_bzz_i = "CgkI6YOMn6oREAIQEA";
    public const string achievement_crystal_hunter_i = "CgkI6YOMn6oREAIQBA";
    public const string achievement_bzz_ii = "CgkI6YOMn6oREAIQNQ";
    public const string achievement_wicked_sick_boss = "CgkI6YOMn6oREAIQIA";
    public const string achievement_bzz_v = "CgkI6YOMn6oREAIQOA";
    public const string achievement_sheepherder_v = "CgkI6YOMn6oREAIQKA";
    public const string achievement_card_collector_ii = "CgkI6YOMn6oREAIQFg";
    public const string achievement_bzz_iv = "CgkI6YOMn6oREAIQNw";
    public const string achievement_awesome = "CgkI6YOMn6oREAIQHQ";
    public const string achievement_spider_iii = "CgkI6YOMn6oREAIQTw";
    public const string achievement_card_collector_iv = "CgkI6YOMn6oREAIQGA";
    public const string achievement_destruction_spree_boss = "CgkI6YOMn6oREAIQCQ";
    public const string achievement_zookeeper_ii = "CgkI6YOMn6oREAIQIg";
    public const string achievement_bzz_iii = "CgkI6YOMn6oREAIQNg";
    public const string achievement_winter_is_coming_iii = "CgkI6YOMn6oREAIQKg";
    public const string leaderboard_easter_island_day = "CgkI6YOMn6oREAIQUw";
    public const string achievement_card_collector_i = "CgkI6YOMn6oREAIQBQ";
    public const string achievement_wreckit_i = "CgkI6YOMn6oREAIQDw";
    public const string achievement_fever_iii = "CgkI6YOMn6oREAIQRQ";
    public const string achievement_full_marathon = "CgkI6YOMn6oREAIQCA";
    public const string achievement_task_manic_iii = "CgkI6YOMn6oREAIQOw";
    public const string achievement_wreckit_v = "CgkI6YOMn6oREAIQNA";
    public const string achievement_wreckit_iii = "CgkI6YOMn6oREAIQMg";
    public const string achievement_twister_ii = "CgkI6YOMn6oREAIQLQ";
    public const string achievement_mega_destruction_boss = "CgkI6YOMn6oREAIQHw";
    public const string achievement_zookeeper_iii = "CgkI6YOMn6oREAIQIw";
    public const string achievement_master_cat_ii = "CgkI6YOMn6oREAIQSQ";
    public const string achievement_king_destroyer_iii = "CgkI6YOMn6oREAIQQA";
    public const string achievement_twister_iv = "CgkI6YOMn6oREAIQLw";
}
