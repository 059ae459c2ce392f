// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Storage): StorageContainer, a sub-folder of the device's
// folder; files the game writes under Path are real and are read back at the next start.
using System;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageContainer : IDisposable
    {
        internal StorageContainer(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        public void Dispose()
        {
        }
    }
}
