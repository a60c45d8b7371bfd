// Stand-in for the part of the Android API that starts the app: Android.App.Activity, its
// Android.OS.Bundle, the Android.Content.Res asset manager over the app's folder,
// Android.Runtime.ResourceIdManager, and the phone's part of opening the app (Main).
using System;
using System.IO;

namespace Android.OS
{
    public class Bundle
    {
    }
}

namespace Android.Content.Res
{
    public enum Access { Buffer }

    public class AssetManager
    {
        // An asset is the file of that name under the app's folder.
        public System.IO.Stream Open(string fileName, Access accessMode)
        {
            return File.OpenRead(Path.Combine(AppContext.BaseDirectory, fileName));
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.App
{
    public class Activity
    {
        public Android.Content.Res.AssetManager Assets { get; } = new Android.Content.Res.AssetManager();

        protected virtual void OnCreate(Android.OS.Bundle bundle)
        {
        }

        // What the phone calls when the activity is created.
        internal void PerformCreate(Android.OS.Bundle bundle)
        {
            OnCreate(bundle);
        }
    }

    // The phone opens the app by creating its activity and calling OnCreate.
    public static class Program
    {
        static void Main()
        {
            new CylaVio.Activity1().PerformCreate(null);
        }
    }
}
