// Stand-in for TextMesh Pro (TMPro): a UI text with its colour.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = string.Empty;
        public UnityEngine.Color color;
    }
}
