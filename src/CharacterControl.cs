using System;
using UnityEngine;

/// <summary>
/// The characters, the current one and which are unlocked (kept in PlayerPrefs).
/// </summary>
public class CharacterControl : MonoBehaviour
{
    public static CharacterControl Instance;

    public enum CHARACTERS
    {
        DEFAULT,
        UNDEFINED,
        BOMB,
        CAT,
        COW,
        FAIRY,
        JERI,
        JERRY,
        LINK,
        NINJA,
        RAPTOR,
        TERMINATOR,
        WIZARD,
        ZOMBIE,
        FANTASMA,
        JERRYHALLOWEEN,
        JERYHALLOWEEN,
        LOBO,
        MAMMOTH,
        VAMPIRO,
        CHINA,
        DRAGON,
        DRAGONBEBE,
        PANDA,
        REYMONO,
        ROOSTER
    }

    public CHARACTERS CurrentCharacter;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void UnlockCharacter(CHARACTERS character)
    {
        PlayerPrefs.SetInt("unlocked_" + character, 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// DEFAULT and JERI, which the store does not sell, are unlocked from the start.
    /// </summary>
    public bool HasAllCharacters()
    {
        foreach (CHARACTERS character in Enum.GetValues(typeof(CHARACTERS)))
        {
            if (character != CHARACTERS.UNDEFINED && character != CHARACTERS.DEFAULT && character != CHARACTERS.JERI
                && PlayerPrefs.GetInt("unlocked_" + character) != 1)
            {
                return false;
            }
        }
        return true;
    }
}
