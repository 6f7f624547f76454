/// <summary>
/// Google Play Games IDs referenced by name: five achievements and one leaderboard.
/// </summary>
public static class GPGSIds
{
    public const string achievement_a = "CgkIg-mCkLkXEAIQAQ";
    public const string achievement_b = "CgkIg-mCkLkXEAIQAg";
    public const string achievement_c = "CgkIg-mCkLkXEAIQAw";
    public const string achievement_d = "CgkIg-mCkLkXEAIQBA";
    public const string achievement_e = "CgkIg-mCkLkXEAIQBQ";
    public const string leaderboard_a = "CgkIg-mCkLkXEAIQBg";
}
