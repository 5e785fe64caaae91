// Stand-in for Unity's UI, which can't run here: nothing is drawn; the example prints what shows.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}
