using System.Collections.Generic;

namespace StarbeamDefenderGame.Saves
{
    public struct RALDADEXMasterSaveStruct
    {
        public float screenscale;
        public float version; //to determine if app version has changed
        /// <summary>
        /// In a default instance of this struct the list is null until it is assigned.
        /// </summary>
        public List<string> ownsgames;
    }
}
