// Stand-in for the Barrage engine: namespaces of the GUI that the game imports but uses nothing from.
namespace Barrage.GUI.Asociations
{
    /// <summary>Marks the namespace (control associations); nothing in it is used.</summary>
    public static class AsociationsNamespace { }
}

namespace Barrage.GUI.Transitions
{
    /// <summary>Marks the namespace (layout transitions); nothing in it is used.</summary>
    public static class TransitionsNamespace { }
}
