// Stand-in for System.Windows.Media.Stretch (how an image fills its area; nothing is drawn).
namespace System.Windows.Media
{
    public enum Stretch { None, Fill, Uniform, UniformToFill }
}
