/// <summary>
/// A character's powerup: its level and the price of each level.
/// </summary>
public class Powerup
{
    public CharacterControl.CHARACTERS character;
    public int level;
    public int[] prices;
}
