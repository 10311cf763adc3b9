using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The maps and the player's top time on each, kept per map key ("JUMPER" for endless).
/// </summary>
public class MapController : MonoBehaviour
{
    public enum MAP_NAME
    {
        UNDEFINED,
        MAP1,
        MAP2,
        MAP3
    }

    public MAP_NAME CurrentMap;
    public Dictionary<string, float> TopTimes = new Dictionary<string, float>();

    /// <summary>
    /// Top time in seconds: the endless top when endless, the current map's for UNDEFINED.
    /// </summary>
    public float GetTopTime(MAP_NAME map, bool endless)
    {
        string key = endless ? "JUMPER" : (map == MAP_NAME.UNDEFINED ? CurrentMap : map).ToString();
        float top;
        return TopTimes.TryGetValue(key, out top) ? top : 0;
    }
}
