// Stand-in for the engine's UI components: a raycaster that is switched on or off, and a text.
namespace UnityEngine.UI
{
    public class GraphicRaycaster : Behaviour
    {
    }

    public class Text : Behaviour
    {
        public string text;
    }
}
