// Stand-in for the Barrage engine: the namespace Barrage.Utils.Storage, which the game imports but uses
// nothing from (the storage work is Barrage.GameUtils.Storage.StorageManager's).
namespace Barrage.Utils.Storage
{
    /// <summary>Marks the namespace; nothing in it is used.</summary>
    public static class UtilsStorageNamespace { }
}
