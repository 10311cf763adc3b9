/// <summary>
/// The ids of the game's achievements.
/// </summary>
public static class Achievements
{
    public const string Documentalist = "achievement_documentalist";
}
