/// <summary>
/// What a game event carries; subclasses add the event's own data.
/// </summary>
public class GameEventArg
{
}
