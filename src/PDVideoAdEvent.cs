/// <summary>
/// A rewarded video ended: which slot asked for it and whether it was watched to the end.
/// </summary>
public class PDVideoAdEvent : GameEventArg
{
    public string eventCall;
    public bool success;
}
