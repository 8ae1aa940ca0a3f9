// Stand-in for Unity's UI package: the components the game's scripts read and write. Nothing is drawn.
namespace UnityEngine.UI
{
    public class Graphic : Component
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Outline : Component
    {
        public Color effectColor = new Color(0, 0, 0, 0.5f);
    }
}
