// Stand-in for TextMeshPro: a text that is kept, not drawn.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour { public string text = ""; }
}
