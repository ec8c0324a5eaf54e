// Stand-in for XNA Framework 3.1: Microsoft.Xna.Framework.Storage.StorageDevice and StorageContainer. A
// container is a real folder: <root>/<container name>, where root is the folder named by the environment
// variable XNA_STORAGE_DIR, else <local application data>/MotorHeat-Storage.
using System;
using IO = System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        /// <summary>The device (not public in XNA, where the guide's selector hands it out).</summary>
        public StorageDevice() { }

        public bool IsConnected => true;

        /// <summary>Opens the container of that name, creating its folder if needed.</summary>
        public StorageContainer OpenContainer(string titleName)
        {
            if (string.IsNullOrEmpty(titleName)) throw new ArgumentNullException(nameof(titleName));
            return new StorageContainer(titleName);
        }

        internal static string Root
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("XNA_STORAGE_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MotorHeat-Storage");
                return dir;
            }
        }
    }

    public sealed class StorageContainer : IDisposable
    {
        internal StorageContainer(string titleName)
        {
            Path = IO.Path.Combine(StorageDevice.Root, titleName);
            IO.Directory.CreateDirectory(Path);
        }

        /// <summary>The container's folder, which exists.</summary>
        public string Path { get; }

        public void Dispose() { }
    }
}
