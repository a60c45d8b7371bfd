// Stand-in for XNA's Microsoft.Xna.Framework.Storage, which MonoGame does not have: a working
// replacement over real files. A container is a folder named after it under the storage root,
// which is the folder that the XNA_STORAGE_ROOT environment variable names, or else FamilyFunBundle
// under the user's local application data. Every request completes at once. As on the console,
// a device holds one open container at a time: opening another before it is disposed throws.
using System;
using System.IO;
using System.Threading;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        static string Root
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("XNA_STORAGE_ROOT");
                if (string.IsNullOrEmpty(root))
                    root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "FamilyFunBundle");
                return root;
            }
        }

        public bool IsConnected { get { return true; } }

        public static IAsyncResult BeginShowSelector(AsyncCallback callback, object state)
        {
            return Complete(new StorageDevice(), callback, state);
        }

        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            return BeginShowSelector(callback, state);
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return (StorageDevice)((CompletedResult)result).Value;
        }

        internal StorageContainer Open;

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            if (Open != null)
                throw new InvalidOperationException("A container is already open on this device.");
            Open = new StorageContainer(this, Path.Combine(Root, displayName));
            return Complete(Open, callback, state);
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return (StorageContainer)((CompletedResult)result).Value;
        }

        static IAsyncResult Complete(object value, AsyncCallback callback, object state)
        {
            CompletedResult result = new CompletedResult(value, state);
            if (callback != null)
                callback(result);
            return result;
        }

        sealed class CompletedResult : IAsyncResult
        {
            public CompletedResult(object value, object state)
            {
                Value = value;
                AsyncState = state;
            }

            public object Value { get; }
            public object AsyncState { get; }
            public WaitHandle AsyncWaitHandle { get; } = new ManualResetEvent(true);
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }

    public sealed class StorageContainer : IDisposable
    {
        readonly StorageDevice device;
        readonly string folder;

        internal StorageContainer(StorageDevice device, string folder)
        {
            this.device = device;
            this.folder = folder;
            Directory.CreateDirectory(folder);
        }

        public bool FileExists(string file)
        {
            return File.Exists(Path.Combine(folder, file));
        }

        public Stream OpenFile(string file, FileMode fileMode)
        {
            return File.Open(Path.Combine(folder, file), fileMode);
        }

        public void DeleteFile(string file)
        {
            File.Delete(Path.Combine(folder, file));
        }

        public void Dispose()
        {
            if (device.Open == this)
                device.Open = null;
        }
    }
}
