/// <summary>
/// Groups the achievement identifiers as compile-time string constants, so callers name an
/// achievement instead of repeating a raw string. Being const, each value is copied into the
/// calling code at compile time, so changing one means rebuilding its callers. The fourteen entries
/// cover five level-count milestones, unlocking packages 1 to 4, completing packages 1 to 4, and
/// get_distracted.
/// </summary>
public static class GPGSIds
{
    public const string achievement_76_levels = "YOUR_ACHIEVEMENT_ID_76_LEVELS";
    public const string achievement_5_levels = "YOUR_ACHIEVEMENT_ID_5_LEVELS";
    public const string achievement_unlock_package_1 = "YOUR_ACHIEVEMENT_ID_UNLOCK_PACKAGE_1";
    public const string achievement_unlock_package_2 = "YOUR_ACHIEVEMENT_ID_UNLOCK_PACKAGE_2";
    public const string achievement_unlock_package_3 = "YOUR_ACHIEVEMENT_ID_UNLOCK_PACKAGE_3";
    public const string achievement_unlock_package_4 = "YOUR_ACHIEVEMENT_ID_UNLOCK_PACKAGE_4";
    public const string achievement_25_levels = "YOUR_ACHIEVEMENT_ID_25_LEVELS";
    public const string achievement_get_distracted = "YOUR_ACHIEVEMENT_ID_GET_DISTRACTED";
    public const string achievement_10_levels = "YOUR_ACHIEVEMENT_ID_10_LEVELS";
    public const string achievement_complete_package_1 = "YOUR_ACHIEVEMENT_ID_COMPLETE_PACKAGE_1";
    public const string achievement_complete_package_2 = "YOUR_ACHIEVEMENT_ID_COMPLETE_PACKAGE_2";
    public const string achievement_complete_package_3 = "YOUR_ACHIEVEMENT_ID_COMPLETE_PACKAGE_3";
    public const string achievement_complete_package_4 = "YOUR_ACHIEVEMENT_ID_COMPLETE_PACKAGE_4";
    public const string achievement_50_levels = "YOUR_ACHIEVEMENT_ID_50_LEVELS";
}
