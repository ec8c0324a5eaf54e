// Stand-in for XNA Framework 3.1 (Zune HD): Microsoft.Xna.Framework.Input.Touch. Nothing of it is called; the
// game only names the namespace in a using directive, and a namespace needs a type to exist.
namespace Microsoft.Xna.Framework.Input.Touch
{
    public static class TouchPanel
    {
    }
}
