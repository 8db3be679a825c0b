// Stand-in for TextMeshPro (namespace TMPro): the text only, nothing drawn.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
    }
}
