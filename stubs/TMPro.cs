// Stand-in for TextMesh Pro: a component that holds its text.
namespace TMPro
{
    public class TextMeshPro : UnityEngine.MonoBehaviour
    {
        public string text;
    }
}
