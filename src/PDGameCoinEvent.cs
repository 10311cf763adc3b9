/// <summary>
/// Coins were received: how many and where from.
/// </summary>
public class PDGameCoinEvent : GameEventArg
{
    public int amount;
    public string source;
}
