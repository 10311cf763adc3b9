// Stand-in for the UniAndroidPermission device plugin: the player's answer to a permission request
// (allow unless set) decides, and a refusal takes back what was granted.
using System;
using System.Collections.Generic;

public enum AndroidPermission { WRITE_EXTERNAL_STORAGE }

public static class UniAndroidPermission
{
    static readonly HashSet<AndroidPermission> granted = new HashSet<AndroidPermission>();
    /// <summary>The player's answer to the next request.</summary>
    public static bool allow = true;

    public static bool IsPermitted(AndroidPermission permission) => allow && granted.Contains(permission);

    public static void RequestPremission(AndroidPermission permission, Action onAllow, Action onDeny)
    {
        if (allow) { granted.Add(permission); onAllow(); }
        else { granted.Remove(permission); onDeny(); }
    }
}
