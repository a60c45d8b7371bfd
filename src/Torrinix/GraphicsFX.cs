/*
 * Holds the game's shared textures as public fields that stay null until LoadBaseTextures runs
 * with a ContentManager; other code then reads them directly. Each asset name is a path under the
 * content root without a file extension. The assets fall into unit sprites, interface panels,
 * main-menu images and one level-specific effect.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Torrinix
{
    class GraphicsFX
    {
        /// <summary>
        /// Sprites for the enemy craft, the supply balloon variants, the crate, the player ship and
        /// explosion effects, plus the HUD panels and menu screens; each is assigned in
        /// LoadBaseTextures.
        /// </summary>
        public Texture2D Saucer_Bomber, Saucer_Scout, Balloon, BalloonFireRate, BalloonInvuln, 
            Saucer_Fighter, AlienLaser, Crate, Player_Fighter, 
            Player_Engine, MineLayer, Drone, CloakedTexture, 
            HUD_SidePanel, HUD_Bottom, Extra_Colors, PauseMenu,
            MenuBackground, Panel, HUD_TopPanel, Explosion, QuantumFlash;
        /// <summary>
        /// Loaded from the Level3 content folder, unlike the unit and interface textures.
        /// </summary>
        public Texture2D SteamJet;


        /// <summary>
        /// Loads every texture field in turn. ContentManager caches by asset name, so calling this
        /// again returns the same instances. A missing asset throws when it is reached, which
        /// leaves the fields after it unset.
        /// </summary>
        public void LoadBaseTextures(ContentManager Content)
        {
            Saucer_Bomber = Content.Load<Texture2D>("Starbeam/Units/bomber");
            Saucer_Fighter = Content.Load<Texture2D>("Starbeam/Units/saucer");
            Crate = Content.Load<Texture2D>("Starbeam/Units/crate");
            Balloon = Content.Load<Texture2D>("Starbeam/Units/supplyballoon");
            Player_Fighter = Content.Load<Texture2D>("Starbeam/Units/ship");
            Player_Engine = Content.Load<Texture2D>("Starbeam/Units/engine");
            MineLayer = Content.Load<Texture2D>("Starbeam/Units/minedropper");
            Drone = Content.Load<Texture2D>("Starbeam/Units/drone");
            HUD_SidePanel = Content.Load<Texture2D>("Starbeam/Interface/sidepanel");
            HUD_Bottom = Content.Load<Texture2D>("Starbeam/Interface/bottompanel");
            HUD_TopPanel = Content.Load<Texture2D>("Starbeam/Interface/toppanel");
            Extra_Colors = Content.Load<Texture2D>("Starbeam/Interface/extras");
            Explosion = Content.Load<Texture2D>("Starbeam/Units/explosion");
            PauseMenu = Content.Load<Texture2D>("Starbeam/MainMenu/pause");
            MenuBackground = Content.Load<Texture2D>("Starbeam/MainMenu/background");
            Panel = Content.Load<Texture2D>("Starbeam/Interface/panel");
            QuantumFlash = Content.Load<Texture2D>("Starbeam/Interface/quantumflash");
            BalloonFireRate = Content.Load<Texture2D>("Starbeam/Units/supplyballoonfirerate");
            BalloonInvuln = Content.Load<Texture2D>("Starbeam/Units/supplyballooninvuln");
            Saucer_Scout = Content.Load<Texture2D>("Starbeam/Units/scout");
            SteamJet = Content.Load<Texture2D>("Starbeam/Level3/steamjet");
            CloakedTexture = Content.Load<Texture2D>("Starbeam/Units/cloakingsaucer");
            AlienLaser = Content.Load<Texture2D>("Starbeam/Units/alienlaser");
        }
    }
}
