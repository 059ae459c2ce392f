// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Storage): StorageDevice, the one device, a real folder:
// XNA_STORAGE_DIR, default <LocalApplicationData>/AvatarWrapper/Storage, read each time a container opens.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        internal static readonly StorageDevice TheDevice = new StorageDevice();

        StorageDevice() { }

        /// <summary>Opens (creating it if needed) the sub-folder of the device folder named after the title.</summary>
        public StorageContainer OpenContainer(string titleName)
        {
            string path = System.IO.Path.Combine(Folder, titleName);
            Directory.CreateDirectory(path);
            return new StorageContainer(path);
        }

        static string Folder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("XNA_STORAGE_DIR");
                if (string.IsNullOrEmpty(folder))
                    folder = System.IO.Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AvatarWrapper", "Storage");
                return folder;
            }
        }
    }
}
