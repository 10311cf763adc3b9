using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A Facebook profile and its scores by map key.
/// </summary>
public class FacebookUser
{
    public string id;
    public string name;
    public Texture2D texturePicture;
    public Dictionary<string, int> Scores;
}
