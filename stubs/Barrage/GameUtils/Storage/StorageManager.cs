// Stand-in for the Barrage engine: Barrage.GameUtils.Storage.StorageManager, the queue of reads and
// writes of save data (real: each operation runs at once, on the caller's thread, with the game's
// storage container, BaseGame.ContainerName on Engine.GlobalStorageDevice, so nothing is lost at exit;
// the container is a real folder).
using System;
using Microsoft.Xna.Framework.Storage;
using Barrage.Global;
using Barrage.GameUtils.Game;

namespace Barrage.GameUtils.Storage
{
    /// <summary>An operation on the save data; the container is null when no storage device is connected.</summary>
    public delegate void StorageOperation(StorageContainer container, object parameters);

    public class StorageManager
    {
        public enum IOType { CRITICAL, NORMAL }
        public enum IOPriority { LOW }

        static readonly StorageManager instance = new StorageManager();
        public static StorageManager Instance { get { return instance; } }

        StorageManager() { }

        /// <summary>Runs the operation now with the game's container.</summary>
        public void Exec(StorageOperation operation, object parameters, IOType type)
        {
            Run(operation, parameters);
        }

        /// <summary>Runs the operation now too (a queue would only risk losing it at exit).</summary>
        public void Post(StorageOperation operation, object parameters, IOType type, IOPriority priority)
        {
            Run(operation, parameters);
        }

        static void Run(StorageOperation operation, object parameters)
        {
            StorageDevice device = Engine.GlobalStorageDevice;
            if (device == null || !device.IsConnected || string.IsNullOrEmpty(BaseGame.ContainerName))
            {
                operation(null, parameters);
                return;
            }
            using (StorageContainer container = device.OpenContainer(BaseGame.ContainerName))
                operation(container, parameters);
        }
    }
}
