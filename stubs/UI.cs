// Engine stand-in: the two UI components that the game's scripts use (namespace UnityEngine.UI).
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class CanvasScaler : Behaviour
    {
        public float scaleFactor = 1;
    }
}
