/*
 * Keeps the launcher's screen scale between runs by writing one XML file, mastersave.dat, into a
 * storage container and reading it back. LoadFromStorage and SaveToStorage each open the container
 * through OpenContainer, do one file operation and then dispose it when that operation succeeds.
 * Any exception is swallowed, and the scale keeps its current value.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Storage;

namespace StarbeamDefenderGame.Saves
{
    /// <summary>
    /// The launcher's own settings, kept as XML in the "RALDADEXMaster" container. Without a
    /// storage device, loading and saving leave the values as they are.
    /// </summary>
    public class RALDADEXMasterSave
    {
        private RALDADEXMasterSaveStruct savedata;

        public RALDADEXMasterSave()
        {
            // This is the default until a save is read, so a fresh storage root with no file
            // leaves ScreenScale at 0.9.
            savedata.screenscale = 0.9f;
        }

        public float ScreenScale
        {
            get { return savedata.screenscale; }
            set { savedata.screenscale = value; }
        }

        private static StorageContainer OpenContainer(StorageDevice device)
        {
            IAsyncResult result = device.BeginOpenContainer("RALDADEXMaster", null, null);
            // Blocks until the asynchronous open has completed, so the container is ready when
            // returned. The caller must dispose it before opening another on the same device.
            result.AsyncWaitHandle.WaitOne();
            return device.EndOpenContainer(result);
        }

        public void LoadFromStorage(StorageDevice device)
        {
            if (device == null)
                return;
            try
            {
                StorageContainer container = OpenContainer(device);
                if (container.FileExists("mastersave.dat"))
                {
                    Stream stream = container.OpenFile("mastersave.dat", FileMode.Open);
                    XmlSerializer serializer = new XmlSerializer(typeof(RALDADEXMasterSaveStruct));
                    // savedata is replaced only after Deserialize returns, so a malformed file
                    // throws into the empty catch and the earlier values stay.
                    savedata = (RALDADEXMasterSaveStruct)serializer.Deserialize(stream);
                    stream.Close();
                }
                container.Dispose();
            }
            catch
            {

            }
        }

        public void SaveToStorage(StorageDevice device)
        {
            if (device == null)
                return;
            try
            {
                StorageContainer container = OpenContainer(device);
                // FileMode.Create replaces any earlier file rather than adding to it.
                Stream stream = container.OpenFile("mastersave.dat", FileMode.Create);
                XmlSerializer serializer = new XmlSerializer(typeof(RALDADEXMasterSaveStruct));
                serializer.Serialize(stream, savedata);
                stream.Close();
                container.Dispose();
            }
            catch
            {

            }
        }
    }
}
