/*
 * Asks the player to pick a storage device through the asynchronous selector of the XNA storage
 * API while a menu background is shown. Reset starts the selector. deviceselected runs when the
 * selector finishes, stores the device and sets completed. CheckInput retries starting the
 * selector if the earlier start threw, and returns true with displayindex 0 once the selection has
 * finished.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace Secret_Santa
{
    public class StorageMenu : MenuBase
    {
        SpriteFont menufont;
        bool completed;
        
        Microsoft.Xna.Framework.Storage.StorageDevice storagedevice;
        bool openstarted;

        public StorageDevice SelectedStorageDevice
        {
            get { return storagedevice; }
        }

        public StorageMenu(ContentManager content)
        {
            SnowTexture = content.Load<Texture2D>("SantaDash/LevelContent/snowflake");
            BackgroundTexture = content.Load<Texture2D>("SantaDash/Menus/startmenu");

            menufont = content.Load<SpriteFont>("SantaDash/Fonts/menufont");
           
        }


        /// <summary>
        /// initiates the selection of a storage device asynchronously
        /// </summary>
        public void Reset()
        {
            // If BeginShowSelector throws, openstarted stays false and CheckInput tries again on
            // its next call.
            completed = false;
            try
            {
                StorageDevice.BeginShowSelector(deviceselected, null);
                openstarted = true;

            }
            catch
            {
                openstarted = false;
            }
        }

        /// <summary>
        /// Stores the result of EndShowSelector and marks the selection finished, which CheckInput
        /// polls.
        /// </summary>
        void deviceselected(IAsyncResult result)
        {            
            storagedevice = StorageDevice.EndShowSelector(result);
            completed = true;
        }

        ~StorageMenu()
        {
            SnowTexture = null;
            BackgroundTexture = null;
            menufont = null;
        }

        /// <summary>
        /// Ignores the pad and the elapsed time. A call that starts the selector always returns
        /// false, so completion is seen on a later call.
        /// </summary>
        public override bool CheckInput(PlayerIndex padindex, ref int displayindex,int timems)
        {
            if (!openstarted)
            {
                try
                {
                    StorageDevice.BeginShowSelector(deviceselected, null);
                    openstarted = true;
                }
                catch
                {
                    openstarted = false;
                }
                return false;
            }
            if (completed)
            {
                displayindex = 0;
                return true;
            }
            return false;
        }


    }
}
