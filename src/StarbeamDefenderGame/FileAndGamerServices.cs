/*
 * Holds three static service references shared by all code in the process; each stays null until
 * some code assigns it.
 */
using Android;
using Android.App;
using Android.OS;
using Android.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Secret_Santa;

namespace StarbeamDefenderGame
{
    public static class FileAndGamerServices
    {
        public static GamerServicesManager gamer;
        public static SavesManager savegames;
        public static ContentManager content;
    }
}
