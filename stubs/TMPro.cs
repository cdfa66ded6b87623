// Stand-in for TextMeshPro's UI text and for UnityEngine.UI's Image: the members src/ calls.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text = "";
        public void SetText(string value) => text = value;
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
    }
}
