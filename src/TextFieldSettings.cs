using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps a text within MaxWidth by lowering its font size.
/// </summary>
public class TextFieldSettings : MonoBehaviour
{
    public float MaxWidth;

    public void AdjustText()
    {
        Text text = GetComponent<Text>();
        while (text.preferredWidth > MaxWidth && text.fontSize > 1)
        {
            text.fontSize--;
        }
    }
}
