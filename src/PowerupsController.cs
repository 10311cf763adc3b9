using UnityEngine;

/// <summary>
/// The characters' powerups and their upgrades.
/// </summary>
public class PowerupsController : MonoBehaviour
{
    public static PowerupsController Instance;

    public Powerup[] Powerups;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// True when a powerup of the current character is below its top level and the coins pay its next level.
    /// </summary>
    public bool CanPurchaseAnyPowerupForCurrentCharacter()
    {
        foreach (Powerup p in Powerups)
        {
            if (p.character == CharacterControl.Instance.CurrentCharacter && p.level < p.prices.Length && p.prices[p.level] <= PDSaveManager.Coins)
            {
                return true;
            }
        }
        return false;
    }
}
