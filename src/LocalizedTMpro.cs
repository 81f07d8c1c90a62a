using SmartLocalization;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows the localized text of a key on the TextMeshProUGUI of the same object.
/// </summary>
public class LocalizedTMpro : MonoBehaviour
{
    TextMeshProUGUI textMesh;

    void Awake()
    {
        textMesh = GetComponent<TextMeshProUGUI>();
    }

    /// <summary>
    /// A key the language lacks is shown as given, so string.Empty clears the text.
    /// </summary>
    public void SetDynamicText(string key)
    {
        textMesh.text = LanguageManager.Instance.HasKey(key) ? LanguageManager.Instance.GetTextValue(key) : key;
    }

    public void ForceText(string text)
    {
        textMesh.text = text;
    }

    public void SetColor(Color color)
    {
        textMesh.color = color;
    }
}
