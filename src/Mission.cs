/// <summary>
/// A mission: what to do, how far the player got and the goal.
/// </summary>
public class Mission
{
    public string description;
    public int progress;
    public int goal;

    public string GetStatusText()
    {
        return description + " " + progress + "/" + goal;
    }
}
