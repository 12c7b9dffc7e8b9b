/// <summary>
/// Holds two leaderboard and eight achievement identifiers as compile-time string constants, so
/// callers name them by field instead of repeating literals; because const values are copied into
/// each calling assembly when it is compiled, changing one means rebuilding its callers.
/// </summary>
public static class GPGSIds {
  public const string leaderboard_hiscore = "YOUR_LEADERBOARD_HISCORE_ID";
  public const string achievement_frog = "YOUR_ACHIEVEMENT_FROG_ID";
  public const string leaderboard_level = "YOUR_LEADERBOARD_LEVEL_ID";
  public const string achievement_egg = "YOUR_ACHIEVEMENT_EGG_ID";
  public const string achievement_hopeful_frog = "YOUR_ACHIEVEMENT_HOPEFUL_FROG_ID";
  public const string achievement_tadpole = "YOUR_ACHIEVEMENT_TADPOLE_ID";
  public const string achievement_great_frog = "YOUR_ACHIEVEMENT_GREAT_FROG_ID";
  public const string achievement_frog_king = "YOUR_ACHIEVEMENT_FROG_KING_ID";
  public const string achievement_good_frog = "YOUR_ACHIEVEMENT_GOOD_FROG_ID";
  public const string achievement_legendary_frog = "YOUR_ACHIEVEMENT_LEGENDARY_FROG_ID";
}
