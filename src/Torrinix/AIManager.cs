/*
 * Runs the enemy side of a horizontally wrapping play field. The full constructor fills fixed-size
 * pools of saucers, fighters, mine layers, balloons, crates and boulders once, and these objects
 * are reused; a Life of 0, or an Enabled or Active flag that is off, marks a slot as free.
 * InitialiseAI sets the round's spawn budgets, rate and speed. DoAI is then called every frame to
 * spawn from those budgets, move every live object and update the saucer beam sound. Player
 * weapons call LaserFire and QuantumBomb, which damage pooled objects and return score;
 * CheckForCollisions applies contact damage and pickups, and CheckForRoundComplete reports when
 * budgets and pools are exhausted.
 */
using System;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Microsoft.Xna.Framework;

namespace Torrinix
{
    /// <summary>
    /// Holds every enemy and pickup pool for one round. All horizontal distances go through
    /// ShortestRoute, so positions near x = 0 and x = MapMaxWidth count as neighbours.
    /// </summary>
    public class AIManager
    {
        // Game-related values
        public int MapMaxWidth;
        /// <summary>
        /// Pools are fixed arrays, not lists: objects are never removed, only marked dead or
        /// inactive, and the Get*Index scans hand the first free slot back for reuse. The loop
        /// bounds used throughout the class (50, 10, 5) must match these array sizes.
        /// </summary>
        public Saucer[] FlyingSaucers = new Saucer[50];
        public Fighter_Saucer[] FighterSaucers = new Fighter_Saucer[50];
        /// <summary>
        /// Balloons and crates share the bound 5. Popping balloon n does not tie it to crate n; a
        /// crate goes to the first crate slot whose Active is 0.
        /// </summary>
        public SupplyBalloon[] Supplies = new SupplyBalloon[5];
        public DropCrate[] DropCrate = new DropCrate[5];
        public Mine_Saucer[] MineLayer = new Mine_Saucer[10];
        public Drone[] Saucer_Drone = new Drone[5];
        public AdvancedFighter_Saucer[] AdvancedFighterSaucers = new AdvancedFighter_Saucer[50];
        public Cloaker_Saucer[] CloakedSaucers = new Cloaker_Saucer[50];
        /// <summary>
        /// Falling and building boulders use Enabled rather than Life, so they have no health and
        /// die in a single hit from any weapon.
        /// </summary>
        public clsBoulders[] FallingBoulders = new clsBoulders[50];
        public clsBuildingBoulder[] BuildingBoulders = new clsBuildingBoulder[10];

        // Saucer-related
        public int RemainingSaucers;
        /// <summary>
        /// These counts are per-round budgets, not live counts. Each spawn that finds a free slot
        /// decrements one, and CheckForRoundComplete needs the five enemy budgets at zero before it
        /// will end the round.
        /// </summary>
        public int RemainingFighters;
        public int RemainingSupplies;
        public int RemainingMineDroppers;
        public int RemainingDrones;
        public int RemainingAdvancedFighters;
        public int RemainingCloakedSaucers;
        /// <summary>
        /// InitialiseAI does not assign the two boulder budgets, so boulder spawning in DoAI uses
        /// whatever value these public fields hold.
        /// </summary>
        public int RemainingBoulders;
        public int RemainingBuildingBoulders;
        /// <summary>
        /// Only CheckMaxActiveDrones compares against this cap, counting live entries in
        /// Saucer_Drone.
        /// </summary>
        public int MaxActiveDrones;
        /// <summary>
        /// Shared base speed: fighters, advanced fighters, cloakers, bomber saucers and balloons
        /// get it as is, and mine layers get it doubled. Only InitialiseAI sets it.
        /// </summary>
        private int SaucerMaxSpeed;
        /// <summary>
        /// Divisor for the random spawn roll in DoAI. Only InitialiseAI sets it, so InitialiseAI
        /// must run before the first DoAI.
        /// </summary>
        private int SpawnRate;
        /// <summary>
        /// Fighters, advanced fighters and cloakers take their textures from Global.TextureManager
        /// when they spawn. These fields feed bomber saucers, mine layers and dropped crates, and
        /// SaucerTexture's height also sets spawn heights.
        /// </summary>
        private Microsoft.Xna.Framework.Graphics.Texture2D SaucerTexture;
        private Microsoft.Xna.Framework.Graphics.Texture2D FighterTexture;
        private Microsoft.Xna.Framework.Graphics.Texture2D CrateTexture;
        private Microsoft.Xna.Framework.Graphics.Texture2D MineLayerTexture;
        private Microsoft.Xna.Framework.Graphics.Texture2D DroneTexture;
        private Microsoft.Xna.Framework.Graphics.Texture2D CloakedTexture;
        /// <summary>
        /// Passed unchanged to MoveSaucer on every armed saucer each frame, so the caller must
        /// replace the 1x1 placeholder before those saucers fire.
        /// </summary>
        public Microsoft.Xna.Framework.Rectangle BulletSourceRect;
        /// <summary>
        /// Leaves every pool slot null, so DoAI, LaserFire and the other pool scans would throw on
        /// first access. Play needs the full constructor.
        /// </summary>
        public AIManager()
        {
            BulletSourceRect = new Microsoft.Xna.Framework.Rectangle(0, 0, 1, 1); // This is a temporary initalisation - it must be initialised by the program
        }

        // Initialises the AI Manager
        public AIManager(int MaxWidth,
            Microsoft.Xna.Framework.Graphics.Texture2D SaucerText,
            Microsoft.Xna.Framework.Graphics.Texture2D FighterText,
            Microsoft.Xna.Framework.Graphics.Texture2D CrateText,
            Microsoft.Xna.Framework.Graphics.Texture2D MineLayerText,
            Microsoft.Xna.Framework.Graphics.Texture2D DroneText,
            Microsoft.Xna.Framework.Graphics.Texture2D CloakText,
            int Randomize)
        {
            BulletSourceRect = new Microsoft.Xna.Framework.Rectangle(0, 0, 1, 1); // This is a temporary initalisation - it must be initialised by the program
            // Every slot gets a fresh object so that later scans can read Life, Enabled or Active
            // directly with no null checks.
            int i;

            for (i = 0; i < 50; i++)
            {
                FlyingSaucers[i] = new Saucer();
            }

            for (i = 0; i < 50; i++)
            {
                FighterSaucers[i] = new Fighter_Saucer();
            }

            for (i = 0; i < 10; i++)
            {
                MineLayer[i] = new Mine_Saucer();
            }

            for (i = 0; i < 5; i++)
            {
                Saucer_Drone[i] = new Drone();
            }

            // Advanced fighters and cloakers share one loop because both pools hold 50 slots; this
            // only works while the two sizes match.
            for (i = 0; i < 50; i++)
            {
                AdvancedFighterSaucers[i] = new AdvancedFighter_Saucer();
                CloakedSaucers[i] = new Cloaker_Saucer();
            }

            // Balloons and crates are filled together for the same reason; both pools hold 5.
            for (i = 0; i < 5; i++)
            {
                Supplies[i] = new SupplyBalloon();
                DropCrate[i] = new DropCrate();
            }
            for (i = 0; i < 50; i++){
                FallingBoulders[i] = new clsBoulders();
            }
            for (i = 0; i < 10; i++)
            {
                BuildingBoulders[i] = new clsBuildingBoulder();
            }
            // MapMaxWidth is the wrap length for every distance check and is passed to every move
            // and spawn call, so all pooled objects share the same world width.
            MapMaxWidth = MaxWidth;
            SaucerTexture = SaucerText;
            FighterTexture = FighterText;
            CrateTexture = CrateText;
            MineLayerTexture = MineLayerText;
            DroneTexture = DroneText;
            CloakedTexture = CloakText;
        }

        // Controls the AI of the game.
        public void DoAI(Microsoft.Xna.Framework.Vector2 PlayerPosition,
            int TimeExpMS, int GroundY, Microsoft.Xna.Framework.Content.ContentManager content)
        {
            // RNG acts as a spawn token: a value of 1 lets the next spawn block try to spawn.
            int RNG;
            // SPAWN A FIGHTER SAUCER
            if (CheckForActiveEnemies() < 10)
            {
                // Below 10 live enemies the spawn is forced. CheckForActiveEnemies is re-run
                // before each type, so spawns earlier in the same frame raise the count. With 8
                // live enemies, the fighter and advanced fighter are forced (9, then 10) and the
                // remaining types fall back to the random roll. Mine layers are not part of the
                // count.
                RNG = 1;
            }
            else
            {
                // Random.Next(SpawnRate) returns 0 to SpawnRate-1, so the chance of getting 1 is
                // 1/SpawnRate. For example, a SpawnRate of 50 gives about one fighter attempt per
                // 50 frames. A SpawnRate of 0 or 1 always returns 0, leaving only the forced path.
                RNG = Global.RandomSeed.Next(SpawnRate);
            }
            // Both the budget and a free pool slot are needed. The budget is decremented only
            // after a slot is found, so a full pool delays the spawn without losing it.
            if (RNG == 1 && RemainingFighters > 0)
            {
                int index;
                index = GetNextFighterIndex();
                if (index > -1)
                {
                    int xposition, rangetoplayer;
                    // Re-rolls the spawn x until its wrapped distance to the player is at least
                    // 800. With MapMaxWidth 4000 and the player at 3900, a candidate of 200 is 300
                    // away through the wrap and is rejected; a candidate of 2000 is 1900 away and
                    // is accepted.
                    do
                    {
                        xposition = Global.RandomSeed.Next(MapMaxWidth);
                        rangetoplayer = 0;
                        ShortestRoute(xposition, (int)PlayerPosition.X, ref rangetoplayer);
                    } while (rangetoplayer < 800);
                    // A y of minus the texture height places the fighter just above the top edge,
                    // so it enters the screen from above.
                    FighterSaucers[index].SaucerSpawn(new Microsoft.Xna.Framework.Vector2(xposition, -Torrinix.Global.TextureManager.Saucer_Scout.Height),
                        100, SaucerMaxSpeed, Torrinix.Global.TextureManager.Saucer_Scout, new Microsoft.Xna.Framework.Vector4(64, 34, 64, 34), new Microsoft.Xna.Framework.Rectangle(15, 0, 54, 70 - 35), 300, 1500, 50);
                    // Spending the budget here ties the round length to successful spawns, not to
                    // spawn attempts.
                    RemainingFighters--;
                }
            }
            // SPAWN AN ADVANCED FIGHTER SAUCER
            if (CheckForActiveEnemies() < 10)
            {
                RNG = 1;
            }
            else
            {
                RNG = Global.RandomSeed.Next(SpawnRate);
            }
            if (RNG == 1 && RemainingAdvancedFighters > 0)
            {
                int index;
                // The same forced-or-random gate and 800-unit spawn distance as the fighter, with
                // its own budget and pool.
                index = GetNextAdvancedFighterIndex();
                if (index > -1)
                {
                    int xposition, rangetoplayer;
                    do
                    {
                        xposition = Global.RandomSeed.Next(MapMaxWidth);
                        rangetoplayer = 0;
                        ShortestRoute(xposition, (int)PlayerPosition.X, ref rangetoplayer);
                    } while (rangetoplayer < 800);
                    // Spawns above the top edge like the fighter, but with the fighter texture
                    // from TextureManager and a different collision box and parameters.
                    AdvancedFighterSaucers[index].SaucerSpawn(new Microsoft.Xna.Framework.Vector2(xposition, -Torrinix.Global.TextureManager.Saucer_Fighter.Height),
                        100, SaucerMaxSpeed, Torrinix.Global.TextureManager.Saucer_Fighter, new Microsoft.Xna.Framework.Vector4(64, 64, 54, 54), new Microsoft.Xna.Framework.Rectangle(0, 6, 54, 41), 300, 2000, 75);
                    RemainingAdvancedFighters--;
                }
            }
            // SPAWN A CLOAKED SAUCER
            if (CheckForActiveEnemies() < 10)
            {
                RNG = 1;
            }
            else
            {
                RNG = Global.RandomSeed.Next(SpawnRate);
            }
            if (RNG == 1 && RemainingCloakedSaucers > 0)
            {
                int index;
                // Cloakers skip the spawn-distance loop. They spawn at the player's current
                // position and receive MapMaxWidth as an extra argument.
                index = GetNextCloakedSaucerIndex();
                if (index > -1)
                {
                    CloakedSaucers[index].SaucerSpawn(Torrinix.Global.PlayerInfo.Position,
                        100, SaucerMaxSpeed, Torrinix.Global.TextureManager.CloakedTexture, new Microsoft.Xna.Framework.Vector4(128, 128, 64, 64), new Microsoft.Xna.Framework.Rectangle(1, 14, 62, 36), 300, 2000, 75, MapMaxWidth);
                    RemainingCloakedSaucers--;
                }
            }
            // SPAWN A MINE LAYING SAUCER
            if (CheckForActiveEnemies() < 10)
            {
                RNG = 1;
            }
            else
            {
                RNG = Global.RandomSeed.Next(SpawnRate);
            }
            if (RNG == 1 && RemainingMineDroppers > 0)
            {
                int index;
                // Mine layers use the same 800-unit distance loop but draw from a 10-slot pool.
                index = GetNextMineLayerIndex();
                if (index > -1)
                {
                    int xposition, rangetoplayer;
                    do
                    {
                        xposition = Global.RandomSeed.Next(MapMaxWidth);
                        rangetoplayer = 0;
                        ShortestRoute(xposition, (int)PlayerPosition.X, ref rangetoplayer);
                    } while (rangetoplayer < 800);
                    // Mine layers move at double the base speed and use their own texture, while
                    // their spawn height comes from SaucerTexture.
                    MineLayer[index].SaucerSpawn(new Microsoft.Xna.Framework.Vector2(xposition, -SaucerTexture.Height),
                        100, SaucerMaxSpeed * 2, MineLayerTexture, new Microsoft.Xna.Framework.Vector4(32, 32, 32, 32), new Microsoft.Xna.Framework.Rectangle(2, 5, 27, 23), 400, 1000, 50);
                    RemainingMineDroppers--;
                }
            }
            // SPAWN A DROPPER SAUCER
            if (CheckForActiveEnemies() < 10)
            {
                RNG = 1;
            }
            else
            {
                // Doubling the divisor halves the random chance for bomber saucers. A SpawnRate of
                // 50 gives a 1-in-100 roll per frame once 10 or more enemies are alive.
                RNG = Global.RandomSeed.Next(SpawnRate * 2);
            }
            if (RNG == 1 && RemainingSaucers > 0)
            {
                int index;
                index = GetNextSaucerIndex();
                if (index > -1)
                {
                    // Bomber saucers receive MapMaxWidth as their spawn x and start above the top
                    // edge like the others.
                    FlyingSaucers[index].SaucerSpawn(MapMaxWidth, -SaucerTexture.Height, 300, SaucerMaxSpeed,
                        SaucerTexture, new Microsoft.Xna.Framework.Vector4(198, 128, 100, 64), new Microsoft.Xna.Framework.Vector2(34, 47), new Microsoft.Xna.Framework.Rectangle(1, 9, 117 - 22, 73 - 30), 250, 100);
                    RemainingSaucers--;
                }
            }

            // SPAWN ASTEROID
            RNG = Global.RandomSeed.Next(3);
            // Falling boulders bypass the enemy-count gate and spawn on a 1-in-3 roll each frame
            // while their budget and pool allow.
            if (RNG == 1 && RemainingBoulders > 0)
            {
                int index;
                index = GetNextBoulderIndex();
                if (index > -1)
                {
                    // Next(10) - 5 gives a horizontal drift from -5 to 4, and Next(5) + 5 gives a
                    // fall speed from 5 to 9, so every boulder moves downward.
                    Vector2 velocity = new Vector2(Global.RandomSeed.Next(10) - 5, Global.RandomSeed.Next(5) + 5);
                    Vector2 Pos = new Vector2(Global.RandomSeed.Next(MapMaxWidth), -64);
                    // The boulder starts at a random x, 64 units above the top edge.
                    FallingBoulders[index].CreateBoulder(velocity, Pos, (float)0.5);
                    RemainingBoulders--;
                }
            }
            // SPAWN A BUILDING BOULDER
            RNG = Global.RandomSeed.Next(10);
            // Building boulders roll 1 in 10 per frame and are placed from the ground line and map
            // width.
            if (RNG == 1 && RemainingBuildingBoulders > 0)
            {
                int index;
                index = GetNextBuildingBoulderIndex();
                if (index > -1)
                {
                    BuildingBoulders[index].CreateBoulder((float)1.0, GroundY, MapMaxWidth);
                    RemainingBuildingBoulders--;
                }
            }
            // Balloons run on their own timer and budget inside SpawnBalloons, independent of the
            // enemy-count gate.
            SpawnBalloons();

            // Do AI
            for (int i = 0; i < 50; i++)
            {
                // Only slots with positive Life are updated, so freed slots cost nothing beyond
                // the check. One loop covers the four 50-slot pools.
                if (FlyingSaucers[i].Life > 0)
                {
                    FlyingSaucers[i].MoveSaucer(MapMaxWidth, PlayerPosition, TimeExpMS);
                }
                if (FighterSaucers[i].Life > 0)
                {
                    // The 300 passed to each armed saucer's MoveSaucer is the same for every type;
                    // BulletSourceRect goes with it to every saucer that fires.
                    FighterSaucers[i].MoveSaucer(MapMaxWidth, PlayerPosition, 300, TimeExpMS, BulletSourceRect);
                }
                if (AdvancedFighterSaucers[i].Life > 0)
                {
                    AdvancedFighterSaucers[i].MoveSaucer(MapMaxWidth, PlayerPosition, 300, TimeExpMS, BulletSourceRect);
                }
                if (CloakedSaucers[i].Life > 0)
                {
                    CloakedSaucers[i].MoveSaucer(MapMaxWidth, PlayerPosition, 300, TimeExpMS, BulletSourceRect);
                }
            }
            for (int i = 0; i < 50; i++)
            {
                // Boulders are tested by Enabled and given the ground line so they can react to
                // reaching it.
                if (FallingBoulders[i].Enabled)
                {
                    FallingBoulders[i].MoveBoulderAsh(GroundY, MapMaxWidth, TimeExpMS);
                }
            }
            for (int i = 0; i < 10; i++)
            {
                if (BuildingBoulders[i].Enabled)
                {
                    BuildingBoulders[i].MoveBoulderBuilding(GroundY, MapMaxWidth, TimeExpMS);
                }
            }
            for (int i = 0; i < 10; i++)
            {
                // Mine layers have their own loop because their pool has only 10 slots.
                if (MineLayer[i].Life > 0)
                {
                    MineLayer[i].MoveSaucer(MapMaxWidth, PlayerPosition, 300, TimeExpMS, BulletSourceRect);
                }
            }
            for (int i = 0; i < 5; i++)
            {
                // Balloons and crates share one loop over their 5 slots. Crates also receive
                // GroundY so they can land.
                if (Supplies[i].Active == 1)
                {
                    Supplies[i].Move(MapMaxWidth, TimeExpMS);
                }
                if (DropCrate[i].Active == 1)
                {
                    DropCrate[i].Move(MapMaxWidth, GroundY, TimeExpMS);
                }
            }
            // Sound runs last so the beam check sees the LaserActive states left by this frame's
            // movement.
            DoSoundFX(content);
        }

        /// <summary>
        /// Returns 1 while fewer drones are alive than MaxActiveDrones, and 0 otherwise. For
        /// example, with 2 live drones and a cap of 3 it returns 1; with a cap of 2 it returns 0.
        /// </summary>
        private int CheckMaxActiveDrones()
        {
            int i;
            int temp = 0;
            for (i = 0; i < 5; i++)
            {
                if (Saucer_Drone[i].Life > 0)
                {
                    temp++;
                }
            }
            if (temp < MaxActiveDrones)
            {
                return 1;
            }
            return 0;
        }
        // Allows the values in the game to be set up to a certain level
        public void InitialiseAI(int SaucersCount, int FightersCount, int SaucerSpawnRate, int SaucerSpeed, int SuppliesCount, int MineLayerCount, int DroneCount, int maxactivedrones, int AdvancedFighterCount, int CloakingShipCount)
        {
            // Overwrites the round budgets and tuning without touching the pools, so enemies still
            // alive from an earlier round stay active.
            RemainingSaucers = SaucersCount;
            RemainingFighters = FightersCount;
            RemainingSupplies = SuppliesCount;
            RemainingMineDroppers = MineLayerCount;
            RemainingDrones = DroneCount;
            RemainingAdvancedFighters = AdvancedFighterCount;
            SpawnRate = SaucerSpawnRate;
            SaucerMaxSpeed = SaucerSpeed;
            RemainingCloakedSaucers = CloakingShipCount;
            MaxActiveDrones = maxactivedrones;
        }

        // RETURNS AN INDEX OF THE NEXT AVAILABLE SAUCER (Can be returned as -1)
        public int GetNextSaucerIndex()
        {
            // Hands out the lowest free index. A slot is free only when Life is exactly 0, which
            // is why every damage path clamps Life to 0 rather than leaving it negative.
            for (int i = 0; i < 50; i++)
            {
                if (FlyingSaucers[i].Life == 0)
                {
                    return i;
                }
            }
            // -1 tells DoAI that all 50 bomber slots are alive, so it skips the spawn and keeps
            // the budget.
            return -1; // Failed to find a spare saucer
        }
        public int GetNextCloakedSaucerIndex()
        {
            // Cloakers are scanned the same way, lowest free slot first.
            for (int i = 0; i < 50; i++)
            {
                if (CloakedSaucers[i].Life == 0)
                {
                    return i;
                }
            }
            return -1; // Failed to find a spare saucer
        }
        public int GetNextFighterIndex()
        {
            // Fighter slots are reused in index order as fighters die.
            for (int i = 0; i < 50; i++)
            {
                if (FighterSaucers[i].Life == 0)
                {
                    return i;
                }
            }
            return -1; // Failed to find a spare Fighter
        }

        public int GetNextBuildingBoulderIndex()
        {
            // Boulders are free when Enabled is false; there is no Life field.
            for (int i = 0; i < 10; i++)
            {
                if (!BuildingBoulders[i].Enabled)
                {
                    return i;
                }
            }
            return -1; // Failed to find a spare boulder 'slot'
        }
        public int GetNextBoulderIndex()
        {
            // The falling-boulder pool has 50 slots, so -1 appears only when all of them are in
            // flight.
            for (int i = 0; i < 50; i++)
            {
                if (!FallingBoulders[i].Enabled)
                {
                    return i;
                }
            }
            return -1; // Failed to find a spare boulder 'slot'
        }

        public int GetNextAdvancedFighterIndex()
        {
            // Same pattern as the other pool scans, over the advanced fighter pool.
            for (int i = 0; i < 50; i++)
            {
                if (AdvancedFighterSaucers[i].Life == 0)
                {
                    return i;
                }
            }
            return -1; // Failed to find a spare Fighter
        }
        public int GetNextDroneIndex()
        {
            // Drones have only 5 slots.
            for (int i = 0; i < 5; i++)
            {
                if (Saucer_Drone[i].Life == 0)
                {
                    return i;
                }
            }
            return -1; // Failed to find a spare Drone
        }

        public int GetNextMineLayerIndex()
        {
            // The bound of 10 matches the mine layer pool.
            for (int i = 0; i < 10; i++)
            {
                if (MineLayer[i].Life == 0)
                {
                    return i;
                }
            }
            return -1; // Failed to find a spare Mine Layer
        }

        /// <summary>
        /// Casts a horizontal beam from Position, finds the nearest live target along it across
        /// every pool, applies Damage to that one target only, and returns the score earned.
        /// rtnRect comes back as the beam rectangle, cut short at the hit or full length on a miss,
        /// for the caller to draw.
        /// </summary>
        public int LaserFire(Microsoft.Xna.Framework.Vector2 Position, int Direction, out Microsoft.Xna.Framework.Rectangle rtnRect, int Damage, int Range, int LaserSize)
        {
            int i;
            int t1;
            float scale;
            // Because X starts at 1500, a hit is kept only if it is closer than both Range and
            // 1500. A Range above 1500 therefore cannot hit anything beyond 1500.
            Microsoft.Xna.Framework.Vector4 returnValue = new Microsoft.Xna.Framework.Vector4(1500, -1, -1, -1); // X=Range, Y=Enemy, Z=Direction, W=Type (0=Saucer, 1=Fighter,2=Balloon,3=Mine Layer,4=Asteroid,5=AdvSaucer,6=Cloaker,7=Building Boulder)
            int ScoreValue = 0;
            Microsoft.Xna.Framework.Rectangle Temp;
            // Each pool is scanned in turn and only beats the stored hit when strictly closer. On
            // an exact tie the earlier pool wins, in this order: saucer, fighter, advanced
            // fighter, mine layer, balloon, cloaker, boulder, building boulder.
            for (i = 0; i < 50; i++)
            {
                if (FlyingSaucers[i].Life > 0)
                {
                    // The world-space hit box is the object's position plus its collision
                    // rectangle's offset, with the rectangle's own width and height.
                    Temp = new Microsoft.Xna.Framework.Rectangle((int)(FlyingSaucers[i].Position.X + FlyingSaucers[i].CollisionRect.Left), (int)(FlyingSaucers[i].Position.Y + FlyingSaucers[i].CollisionRect.Y), FlyingSaucers[i].CollisionRect.Width, FlyingSaucers[i].CollisionRect.Height);
                    // Direction 0 fires left, which is expressed by passing a negative range; any
                    // other value fires right.
                    if (Direction == 0)
                    {
                        t1 = Global.LineCollision(Position, Temp, -(Range), MapMaxWidth);
                    }
                    else
                    {
                        t1 = Global.LineCollision(Position, Temp, Range, MapMaxWidth);
                    }
                    // The code treats -1 from LineCollision as a miss and any other value as the
                    // distance along the beam.
                    if (t1 != -1)
                    {
                        // A hit beyond the weapon's Range is ignored, even when it lies within the
                        // 1500 starting value.
                        if (t1 < Range)
                        {
                            if (t1 < returnValue.X)
                            {
                                returnValue.Y = i; // This is the enemy that has been hit
                                returnValue.X = t1;
                                returnValue.Z = Direction;
                                returnValue.W = 0; // Identifies this as a saucer
                            }
                        }
                    }
                }
            }

            // Fighters use the same hit test as bomber saucers.
            for (i = 0; i < 50; i++)
            {
                if (FighterSaucers[i].Life > 0)
                {
                    Temp = new Microsoft.Xna.Framework.Rectangle((int)(FighterSaucers[i].Position.X + FighterSaucers[i].CollisionRect.Left), (int)(FighterSaucers[i].Position.Y + FighterSaucers[i].CollisionRect.Y), FighterSaucers[i].CollisionRect.Width, FighterSaucers[i].CollisionRect.Height);
                    if (Direction == 0)
                    {
                        t1 = Global.LineCollision(Position, Temp, -(Range), MapMaxWidth);
                    }
                    else
                    {
                        t1 = Global.LineCollision(Position, Temp, Range, MapMaxWidth);
                    }
                    if (t1 != -1)
                    {
                        if (t1 < Range)
                        {
                            if (t1 < returnValue.X)
                            {
                                returnValue.Y = i; // This is the enemy that has been hit
                                returnValue.X = t1;
                                returnValue.Z = Direction;
                                returnValue.W = 1; // Identifies this as a fighter
                            }
                        }
                    }
                }
            }

            // The advanced fighter pool is scanned the same way.
            for (i = 0; i < 50; i++)
            {
                if (AdvancedFighterSaucers[i].Life > 0)
                {
                    Temp = new Microsoft.Xna.Framework.Rectangle((int)(AdvancedFighterSaucers[i].Position.X + AdvancedFighterSaucers[i].CollisionRect.Left), (int)(AdvancedFighterSaucers[i].Position.Y + AdvancedFighterSaucers[i].CollisionRect.Y), AdvancedFighterSaucers[i].CollisionRect.Width, AdvancedFighterSaucers[i].CollisionRect.Height);
                    if (Direction == 0)
                    {
                        t1 = Global.LineCollision(Position, Temp, -(Range), MapMaxWidth);
                    }
                    else
                    {
                        t1 = Global.LineCollision(Position, Temp, Range, MapMaxWidth);
                    }
                    if (t1 != -1)
                    {
                        if (t1 < Range)
                        {
                            if (t1 < returnValue.X)
                            {
                                returnValue.Y = i; // This is the enemy that has been hit
                                returnValue.X = t1;
                                returnValue.Z = Direction;
                                returnValue.W = 5; // Identifies this as an advanced fighter
                            }
                        }
                    }
                }
            }

            // The mine layer scan covers only the 10-slot pool.
            for (i = 0; i < 10; i++)
            {
                if (MineLayer[i].Life > 0)
                {
                    Temp = new Microsoft.Xna.Framework.Rectangle((int)(MineLayer[i].Position.X + MineLayer[i].CollisionRect.Left), (int)(MineLayer[i].Position.Y + MineLayer[i].CollisionRect.Y), MineLayer[i].CollisionRect.Width, MineLayer[i].CollisionRect.Height);
                    if (Direction == 0)
                    {
                        t1 = Global.LineCollision(Position, Temp, -(Range), MapMaxWidth);
                    }
                    else
                    {
                        t1 = Global.LineCollision(Position, Temp, Range, MapMaxWidth);
                    }
                    if (t1 != -1)
                    {
                        if (t1 < Range)
                        {
                            if (t1 < returnValue.X)
                            {
                                returnValue.Y = i; // This is the enemy that has been hit
                                returnValue.X = t1;
                                returnValue.Z = Direction;
                                returnValue.W = 3; // Identifies this as a mine layer
                            }
                        }
                    }
                }
            }

            // Balloons are tested while Active is 1 and use CollisionBox instead of CollisionRect.
            for (i = 0; i < 5; i++)
            {
                if (Supplies[i].Active == 1)
                {
                    Temp = new Microsoft.Xna.Framework.Rectangle((int)(Supplies[i].Position.X + Supplies[i].CollisionBox.Left), (int)(Supplies[i].Position.Y + Supplies[i].CollisionBox.Y), Supplies[i].CollisionBox.Width, Supplies[i].CollisionBox.Height);
                    if (Direction == 0)
                    {
                        t1 = Global.LineCollision(Position, Temp, -(Range), MapMaxWidth);
                    }
                    else
                    {
                        t1 = Global.LineCollision(Position, Temp, Range, MapMaxWidth);
                    }
                    if (t1 != -1)
                    {
                        if (t1 < Range)
                        {
                            if (t1 < returnValue.X)
                            {
                                returnValue.Y = i; // This is the enemy that has been hit
                                returnValue.X = t1;
                                returnValue.Z = Direction;
                                returnValue.W = 2; // Identifies this as a balloon
                            }
                        }
                    }
                }
            }

            // The cloaker pool is scanned last among the ships.
            for (i = 0; i < 50; i++)
            {
                if (CloakedSaucers[i].Life > 0)
                {
                    Temp = new Microsoft.Xna.Framework.Rectangle((int)(CloakedSaucers[i].Position.X + CloakedSaucers[i].CollisionRect.Left), (int)(CloakedSaucers[i].Position.Y + CloakedSaucers[i].CollisionRect.Y), CloakedSaucers[i].CollisionRect.Width, CloakedSaucers[i].CollisionRect.Height);
                    if (Direction == 0)
                    {
                        t1 = Global.LineCollision(Position, Temp, -(Range), MapMaxWidth);
                    }
                    else
                    {
                        t1 = Global.LineCollision(Position, Temp, Range, MapMaxWidth);
                    }
                    if (t1 != -1)
                    {
                        if (t1 < Range)
                        {
                            if (t1 < returnValue.X)
                            {
                                returnValue.Y = i; // This is the enemy that has been hit
                                returnValue.X = t1;
                                returnValue.Z = Direction;
                                returnValue.W = 6; // Identifies this as a cloaked saucer
                            }
                        }
                    }
                }
            }

            for (i = 0; i < 50; i++)
            {
                if (FallingBoulders[i].Enabled)
                {
                    // 0.0078125 is 1/128, so the box scales with the boulder's drawn size. With
                    // Size.X 64 the scale is 0.5, and a 100-wide collision box becomes 50 wide,
                    // offset by half its original amount.
                    scale = (float)0.0078125 * FallingBoulders[i].Size.X;
                    Temp = new Microsoft.Xna.Framework.Rectangle((int)(FallingBoulders[i].Position.X + (float)FallingBoulders[i].CollisionBox.Left * scale), (int)(FallingBoulders[i].Position.Y + (float)FallingBoulders[i].CollisionBox.Y * scale), (int)((float)FallingBoulders[i].CollisionBox.Width * scale), (int)((float)FallingBoulders[i].CollisionBox.Height * scale));
                    if (Direction == 0)
                    {
                        t1 = Global.LineCollision(Position, Temp, -(Range), MapMaxWidth);
                    }
                    else
                    {
                        t1 = Global.LineCollision(Position, Temp, Range, MapMaxWidth);
                    }
                    if (t1 != -1)
                    {
                        if (t1 < Range)
                        {
                            if (t1 < returnValue.X)
                            {
                                returnValue.Y = i; // This is the enemy that has been hit
                                returnValue.X = t1;
                                returnValue.Z = Direction;
                                returnValue.W = 4; // Identifies this as an asteroid
                            }
                        }
                    }
                }
            }

            // Building boulders are scaled the same way over their 10 slots.
            for (i = 0; i < 10; i++)
            {
                if (BuildingBoulders[i].Enabled)
                {
                    scale = (float)0.0078125 * BuildingBoulders[i].Size.X;
                    Temp = new Microsoft.Xna.Framework.Rectangle((int)(BuildingBoulders[i].Position.X + (float)BuildingBoulders[i].CollisionBox.Left * scale), (int)(BuildingBoulders[i].Position.Y + (float)BuildingBoulders[i].CollisionBox.Y * scale), (int)((float)BuildingBoulders[i].CollisionBox.Width * scale), (int)((float)BuildingBoulders[i].CollisionBox.Height * scale));
                    if (Direction == 0)
                    {
                        t1 = Global.LineCollision(Position, Temp, -(Range), MapMaxWidth);
                    }
                    else
                    {
                        t1 = Global.LineCollision(Position, Temp, Range, MapMaxWidth);
                    }
                    if (t1 != -1)
                    {
                        if (t1 < Range)
                        {
                            if (t1 < returnValue.X)
                            {
                                returnValue.Y = i; // This is the enemy that has been hit
                                returnValue.X = t1;
                                returnValue.Z = Direction;
                                returnValue.W = 7; // Identifies this as a building boulder
                            }
                        }
                    }
                }
            }

            // Now I need to do something with the results of all this calculating
            if (returnValue.W != -1)
            { // A hit has been detected
                // A left-facing beam starts at Position.X minus the hit distance. For example,
                // from x 500 with a hit at 120, the rectangle runs from x 380 with width 120,
                // ending at the muzzle.
                if (returnValue.Z == 0)
                {
                    rtnRect = new Microsoft.Xna.Framework.Rectangle((int)(Position.X - returnValue.X), (int)Position.Y, (int)returnValue.X, LaserSize);
                }
                else
                {
                    rtnRect = new Microsoft.Xna.Framework.Rectangle((int)Position.X, (int)Position.Y, (int)returnValue.X, LaserSize);
                }
                // Only the single nearest target is affected; anything further along the beam is
                // untouched.
                switch ((int)returnValue.W)
                {
                    case 0: // Saucer
                        FlyingSaucers[(int)returnValue.Y].Life -= Damage;
                        // Clamping to 0 marks the slot free for GetNextSaucerIndex. A hit that
                        // does not kill plays the shield sound and scores nothing.
                        if (FlyingSaucers[(int)returnValue.Y].Life <= 0)
                        {
                            FlyingSaucers[(int)returnValue.Y].Life = 0;
                            Global.CreateExplosion(FlyingSaucers[(int)returnValue.Y].Position, new Microsoft.Xna.Framework.Vector2(FlyingSaucers[(int)returnValue.Y].TextureSize.W, FlyingSaucers[(int)returnValue.Y].TextureSize.Z));
                            Global.SoundManager.CreateSoundClip("explosion");
                            // Score is earned only on a kill, and only from that saucer's
                            // ScoreValue.
                            ScoreValue = FlyingSaucers[(int)returnValue.Y].ScoreValue;
                        }
                        else
                        {
                            Global.SoundManager.CreateSoundClip("hitshield");
                        }
                        break;
                    case 1: // Fighter
                        FighterSaucers[(int)returnValue.Y].Life -= Damage;
                        if (FighterSaucers[(int)returnValue.Y].Life <= 0)
                        {
                            FighterSaucers[(int)returnValue.Y].Life = 0;
                            Global.CreateExplosion(FighterSaucers[(int)returnValue.Y].Position, new Microsoft.Xna.Framework.Vector2(FighterSaucers[(int)returnValue.Y].TextureSize.Z, FighterSaucers[(int)returnValue.Y].TextureSize.W));
                            Global.SoundManager.CreateSoundClip("explosion");
                            ScoreValue = FighterSaucers[(int)returnValue.Y].ScoreValue;
                        }
                        else
                        {
                            Global.SoundManager.CreateSoundClip("hitshield");
                        }
                        break;
                    case 2: // Balloon
                        // A balloon pops on any hit whatever the Damage, scores nothing, and tries
                        // to release a crate.
                        Supplies[(int)returnValue.Y].Active = 0;
                        Global.SoundManager.CreateSoundClip("balloonpop");
                        // Reuses i to find the first inactive crate slot. The loop leaves i at 5
                        // when all crates are active, which the next check uses to skip the drop.
                        for (i = 0; i < 5; i++)
                        {
                            if (DropCrate[i].Active == 0)
                            {
                                break;
                            }
                        }
                        if (i < 5)
                        {
                            // The balloon's Type chooses which of the three crate argument sets is
                            // used. A Type outside 0 to 2 drops no crate. The crate starts at the
                            // balloon position plus its drop offset and takes the balloon's speed.
                            switch (Supplies[(int)returnValue.Y].Type)
                            {
                                case 0:
                                    DropCrate[i].CreateCrate(Supplies[(int)returnValue.Y].Position + Supplies[(int)returnValue.Y].CrateDropOffset, Supplies[(int)returnValue.Y].Speed, CrateTexture, new Microsoft.Xna.Framework.Rectangle(0, 0, CrateTexture.Width, CrateTexture.Height), new Microsoft.Xna.Framework.Vector2(CrateTexture.Width, CrateTexture.Height), 50, 0, 0);
                                    break;
                                case 1:
                                    DropCrate[i].CreateCrate(Supplies[(int)returnValue.Y].Position + Supplies[(int)returnValue.Y].CrateDropOffset, Supplies[(int)returnValue.Y].Speed, CrateTexture, new Microsoft.Xna.Framework.Rectangle(0, 0, CrateTexture.Width, CrateTexture.Height), new Microsoft.Xna.Framework.Vector2(CrateTexture.Width, CrateTexture.Height), 0, 100, 0);
                                    break;
                                case 2:
                                    DropCrate[i].CreateCrate(Supplies[(int)returnValue.Y].Position + Supplies[(int)returnValue.Y].CrateDropOffset, Supplies[(int)returnValue.Y].Speed, CrateTexture, new Microsoft.Xna.Framework.Rectangle(0, 0, CrateTexture.Width, CrateTexture.Height), new Microsoft.Xna.Framework.Vector2(CrateTexture.Width, CrateTexture.Height), 0, 0, 5000);
                                    break;
                            }
                        }
                        break;
                    case 3: // Mine Layer
                        MineLayer[(int)returnValue.Y].Life -= Damage;
                        if (MineLayer[(int)returnValue.Y].Life <= 0)
                        {
                            MineLayer[(int)returnValue.Y].Life = 0;
                            Global.CreateExplosion(MineLayer[(int)returnValue.Y].Position, new Microsoft.Xna.Framework.Vector2(MineLayer[(int)returnValue.Y].TextureSize.Z, MineLayer[(int)returnValue.Y].TextureSize.W));
                            Global.SoundManager.CreateSoundClip("explosion");
                            ScoreValue = MineLayer[(int)returnValue.Y].ScoreValue;
                        }
                        else
                        {
                            Global.SoundManager.CreateSoundClip("hitshield");
                        }
                        break;
                    case 4: // Asteroid
                        // Boulders are destroyed by any hit whatever the Damage and give a fixed
                        // 50 points; building boulders give 100.
                        FallingBoulders[(int)returnValue.Y].Enabled = false;
                        Global.CreateExplosion(FallingBoulders[(int)returnValue.Y].Position, new Microsoft.Xna.Framework.Vector2(FallingBoulders[(int)returnValue.Y].Size.X, FallingBoulders[(int)returnValue.Y].Size.Y));
                        Global.SoundManager.CreateSoundClip("explosion");
                        ScoreValue = 50;
                        break;
                    case 5: // Advanced Fighter
                        AdvancedFighterSaucers[(int)returnValue.Y].Life -= Damage;
                        if (AdvancedFighterSaucers[(int)returnValue.Y].Life <= 0)
                        {
                            AdvancedFighterSaucers[(int)returnValue.Y].Life = 0;
                            Global.CreateExplosion(AdvancedFighterSaucers[(int)returnValue.Y].Position, new Microsoft.Xna.Framework.Vector2(AdvancedFighterSaucers[(int)returnValue.Y].TextureSize.Z, AdvancedFighterSaucers[(int)returnValue.Y].TextureSize.W));
                            Global.SoundManager.CreateSoundClip("explosion");
                            ScoreValue = AdvancedFighterSaucers[(int)returnValue.Y].ScoreValue;
                        }
                        else
                        {
                            Global.SoundManager.CreateSoundClip("hitshield");
                        }
                        break;
                    case 6: // Cloaked
                        CloakedSaucers[(int)returnValue.Y].Life -= Damage;
                        if (CloakedSaucers[(int)returnValue.Y].Life <= 0)
                        {
                            CloakedSaucers[(int)returnValue.Y].Life = 0;
                            Global.CreateExplosion(CloakedSaucers[(int)returnValue.Y].Position, new Microsoft.Xna.Framework.Vector2(CloakedSaucers[(int)returnValue.Y].TextureSize.Z, CloakedSaucers[(int)returnValue.Y].TextureSize.W));
                            Global.SoundManager.CreateSoundClip("explosion");
                            ScoreValue = CloakedSaucers[(int)returnValue.Y].ScoreValue;
                        }
                        else
                        {
                            Global.SoundManager.CreateSoundClip("hitshield");
                        }
                        break;
                    case 7: // Building Boulder
                        BuildingBoulders[(int)returnValue.Y].Enabled = false;
                        Global.CreateExplosion(BuildingBoulders[(int)returnValue.Y].Position, new Microsoft.Xna.Framework.Vector2(BuildingBoulders[(int)returnValue.Y].Size.X, BuildingBoulders[(int)returnValue.Y].Size.Y));
                        Global.SoundManager.CreateSoundClip("explosion");
                        ScoreValue = 100;
                        break;
                }
            }
            else
            {
                // On a miss the beam is drawn at full Range in the firing direction and the method
                // returns 0.
                if (Direction == 0)
                {
                    rtnRect = new Microsoft.Xna.Framework.Rectangle((int)(Position.X - Range), (int)Position.Y, Range, LaserSize);
                }
                else
                {
                    rtnRect = new Microsoft.Xna.Framework.Rectangle((int)Position.X, (int)Position.Y, Range, LaserSize);
                }
            }

            // ScoreValue stays 0 unless the nearest target was destroyed.
            return ScoreValue;
        }

        /// <summary>
        /// Counts live bomber saucers, fighters, advanced fighters and cloakers; mine layers,
        /// drones, balloons and boulders are not included. DoAI uses this count to decide whether
        /// spawning is forced.
        /// </summary>
        public int CheckForActiveEnemies()
        {
            int rtn = 0;
            for (int i = 0; i < 50; i++)
            {
                if (FlyingSaucers[i].Life > 0)
                {
                    rtn++;
                }
                if (FighterSaucers[i].Life > 0)
                {
                    rtn++;
                }
                if (AdvancedFighterSaucers[i].Life > 0)
                {
                    rtn++;
                }
                if (CloakedSaucers[i].Life > 0)
                {
                    rtn++;
                }
            }
            return rtn;
        }
        /// <summary>
        /// Tests the player's hit box against every live pooled object. Touching an enemy costs the
        /// player Life and destroys that enemy with no score. Touching a balloon pops it; touching
        /// a crate applies its boost.
        /// </summary>
        public void CheckForCollisions(Player Player)
        {
            Microsoft.Xna.Framework.Rectangle Temp;
            int i;
            Microsoft.Xna.Framework.Rectangle tempreturn;
            // Life at entry is kept so that invulnerability can undo all changes made below.
            int OriginalLife = Player.Life;
            // The player's world hit box is built once and reused for every test in this call.
            Temp = new Microsoft.Xna.Framework.Rectangle((int)(Player.Position.X + Player.CollisionBox.Left), (int)(Player.Position.Y + Player.CollisionBox.Top), Player.CollisionBox.Width, Player.CollisionBox.Height);
            for (i = 0; i < 50; i++)
            {
                if (FlyingSaucers[i].Life > 0)
                {
                    // The code treats a return of 1 from RectangularCollision as overlap; the
                    // overlap rectangle in tempreturn is not used.
                    if (Global.RectangularCollision(Temp, new Microsoft.Xna.Framework.Rectangle((int)(FlyingSaucers[i].Position.X + FlyingSaucers[i].CollisionRect.Left), (int)(FlyingSaucers[i].Position.Y + FlyingSaucers[i].CollisionRect.Top), FlyingSaucers[i].CollisionRect.Width, FlyingSaucers[i].CollisionRect.Height), out tempreturn) == 1)
                    {
                        // Bomber saucers cost 30 Life and mine layers 30; fighters, advanced
                        // fighters and cloakers cost 10. Life is clamped at 0 and the enemy slot
                        // is freed.
                        Player.Life -= 30;
                        if (Player.Life < 0)
                        {
                            Player.Life = 0;
                        }
                        // Vibration strength is 0.75 for bomber saucers and 0.5 for every other
                        // enemy, each lasting 250.
                        Global.AddVibrate((float)0.75, 250);
                        Global.CreateExplosion(FlyingSaucers[i].Position, new Microsoft.Xna.Framework.Vector2(64, 64));
                        Global.SoundManager.CreateSoundClip("explosion");
                        FlyingSaucers[i].Life = 0;
                    }
                }
                if (FighterSaucers[i].Life > 0)
                {
                    if (Global.RectangularCollision(Temp, new Microsoft.Xna.Framework.Rectangle((int)(FighterSaucers[i].Position.X + FighterSaucers[i].CollisionRect.Left), (int)(FighterSaucers[i].Position.Y + FighterSaucers[i].CollisionRect.Top), FighterSaucers[i].CollisionRect.Width, FighterSaucers[i].CollisionRect.Height), out tempreturn) == 1)
                    {
                        Player.Life -= 10;
                        if (Player.Life < 0)
                        {
                            Player.Life = 0;
                        }
                        Global.AddVibrate((float)0.5, 250);
                        Global.CreateExplosion(FighterSaucers[i].Position, new Microsoft.Xna.Framework.Vector2(FighterSaucers[i].TextureSize.Z, FighterSaucers[i].TextureSize.W));
                        Global.SoundManager.CreateSoundClip("explosion");
                        FighterSaucers[i].Life = 0;
                    }
                }
                if (AdvancedFighterSaucers[i].Life > 0)
                {
                    if (Global.RectangularCollision(Temp, new Microsoft.Xna.Framework.Rectangle((int)(AdvancedFighterSaucers[i].Position.X + AdvancedFighterSaucers[i].CollisionRect.Left), (int)(AdvancedFighterSaucers[i].Position.Y + AdvancedFighterSaucers[i].CollisionRect.Top), AdvancedFighterSaucers[i].CollisionRect.Width, AdvancedFighterSaucers[i].CollisionRect.Height), out tempreturn) == 1)
                    {
                        Player.Life -= 10;
                        Global.AddVibrate((float)0.5, 250);
                        if (Player.Life < 0)
                        {
                            Player.Life = 0;
                        }
                        Global.CreateExplosion(AdvancedFighterSaucers[i].Position, new Microsoft.Xna.Framework.Vector2(AdvancedFighterSaucers[i].TextureSize.Z, AdvancedFighterSaucers[i].TextureSize.W));
                        Global.SoundManager.CreateSoundClip("explosion");
                        AdvancedFighterSaucers[i].Life = 0;
                    }
                }
                if (CloakedSaucers[i].Life > 0)
                {
                    if (Global.RectangularCollision(Temp, new Microsoft.Xna.Framework.Rectangle((int)(CloakedSaucers[i].Position.X + CloakedSaucers[i].CollisionRect.Left), (int)(CloakedSaucers[i].Position.Y + CloakedSaucers[i].CollisionRect.Top), CloakedSaucers[i].CollisionRect.Width, CloakedSaucers[i].CollisionRect.Height), out tempreturn) == 1)
                    {
                        Player.Life -= 10;
                        Global.AddVibrate((float)0.5, 250);
                        if (Player.Life < 0)
                        {
                            Player.Life = 0;
                        }
                        Global.CreateExplosion(CloakedSaucers[i].Position, new Microsoft.Xna.Framework.Vector2(CloakedSaucers[i].TextureSize.Z, CloakedSaucers[i].TextureSize.W));
                        Global.SoundManager.CreateSoundClip("explosion");
                        CloakedSaucers[i].Life = 0;
                    }
                }
            }

            // Mine layers have their own loop because their pool has 10 slots.
            for (i = 0; i < 10; i++)
            {
                if (MineLayer[i].Life > 0)
                {
                    if (Global.RectangularCollision(Temp, new Microsoft.Xna.Framework.Rectangle((int)(MineLayer[i].Position.X + MineLayer[i].CollisionRect.Left), (int)(MineLayer[i].Position.Y + MineLayer[i].CollisionRect.Top), MineLayer[i].CollisionRect.Width, MineLayer[i].CollisionRect.Height), out tempreturn) == 1)
                    {
                        Player.Life -= 30;
                        Global.AddVibrate((float)0.5, 250);
                        if (Player.Life < 0)
                        {
                            Player.Life = 0;
                        }
                        Global.CreateExplosion(MineLayer[i].Position, new Microsoft.Xna.Framework.Vector2(MineLayer[i].TextureSize.Z, MineLayer[i].TextureSize.W));
                        Global.SoundManager.CreateSoundClip("explosion");
                        MineLayer[i].Life = 0;
                    }
                }
            }
            for (i = 0; i < 5; i++)
            {
                if (Supplies[i].Active == 1)
                {
                    if (Global.RectangularCollision(Temp, new Microsoft.Xna.Framework.Rectangle((int)(Supplies[i].Position.X + Supplies[i].CollisionBox.Left), (int)(Supplies[i].Position.Y + Supplies[i].CollisionBox.Top), Supplies[i].CollisionBox.Width, Supplies[i].CollisionBox.Height), out tempreturn) == 1)
                    {
                        // Touching a balloon pops it and drops a crate exactly as a laser hit
                        // does, using j to find a free crate slot.
                        Supplies[i].Active = 0;
                        int j;
                        for (j = 0; j < 5; j++)
                        {
                            if (DropCrate[j].Active == 0)
                            {
                                break;
                            }
                        }
                        if (j < 5)
                        {
                            switch (Supplies[i].Type)
                            {
                                case 0:
                                    DropCrate[j].CreateCrate(Supplies[i].Position + Supplies[i].CrateDropOffset, Supplies[i].Speed, CrateTexture, new Microsoft.Xna.Framework.Rectangle(0, 0, CrateTexture.Width, CrateTexture.Height), new Microsoft.Xna.Framework.Vector2(CrateTexture.Width, CrateTexture.Height), 50, 0, 0);
                                    break;
                                case 1:
                                    DropCrate[j].CreateCrate(Supplies[i].Position + Supplies[i].CrateDropOffset, Supplies[i].Speed, CrateTexture, new Microsoft.Xna.Framework.Rectangle(0, 0, CrateTexture.Width, CrateTexture.Height), new Microsoft.Xna.Framework.Vector2(CrateTexture.Width, CrateTexture.Height), 0, 100, 0);
                                    break;
                                case 2:
                                    DropCrate[j].CreateCrate(Supplies[i].Position + Supplies[i].CrateDropOffset, Supplies[i].Speed, CrateTexture, new Microsoft.Xna.Framework.Rectangle(0, 0, CrateTexture.Width, CrateTexture.Height), new Microsoft.Xna.Framework.Vector2(CrateTexture.Width, CrateTexture.Height), 0, 0, 5000);
                                    break;
                            }
                        }
                        Global.SoundManager.CreateSoundClip("balloonpop");
                    }
                }
                if (DropCrate[i].Active == 1)
                {
                    // Crates are tested with a box built from their position and texture size, not
                    // a separate collision box.
                    if (Global.RectangularCollision(Temp, new Microsoft.Xna.Framework.Rectangle((int)DropCrate[i].Position.X, (int)DropCrate[i].Position.Y, (int)DropCrate[i].TextureSize.X, (int)DropCrate[i].TextureSize.Y), out tempreturn) == 1)
                    {
                        // Health is capped at 100. For example, Life 80 picking up a crate with
                        // HealthBoost 50 ends at 100.
                        Player.Life += DropCrate[i].HealthBoost;
                        if (Player.Life > 100)
                        {
                            Player.Life = 100;
                        }
                        DropCrate[i].Active = 0;
                        if (DropCrate[i].FireRateBoost > 0)
                        {
                            // A fire-rate crate sets the boost and a fixed timeout of 10000. An
                            // invulnerability crate uses the crate's own InvulnTime as the
                            // timeout.
                            Player.FireBoost = DropCrate[i].FireRateBoost;
                            Player.FireBoostTimeout = 10000;
                        }
                        if (DropCrate[i].InvulnTime > 0)
                        {
                            Player.Invulnerable = true;
                            Player.InvulnerableTimeout = DropCrate[i].InvulnTime;
                        }
                        Global.SoundManager.CreateSoundClip("lifeboost");
                    }
                }
            }
            if (Player.Invulnerable)
            {
                // While invulnerable, Life returns to its value at entry. This cancels contact
                // damage and also any health gained from a crate in the same call. For example,
                // Life 60 hit by a bomber saucer drops to 30 and is then restored to 60.
                Player.Life = OriginalLife;
            }
        }

        // This function triggers the end of a round
        public int CheckForRoundComplete()
        {
            // Returns 1 only when no enemy budget remains and no enemy is alive; otherwise 0.
            int i;
            // The budgets are checked first because they cost nothing; any unspent spawn means
            // more enemies are still coming. Balloon, drone and boulder budgets are not checked.
            if (RemainingFighters > 0)
            {
                return 0;
            }
            if (RemainingSaucers > 0)
            {
                return 0;
            }
            if (RemainingCloakedSaucers > 0)
            {
                return 0;
            }
            if (RemainingAdvancedFighters > 0)
            {
                return 0;
            }
            if (RemainingMineDroppers > 0)
            {
                return 0;
            }
            // Any nonzero Life counts as alive here, including a negative value.
            for (i = 0; i < 50; i++)
            {
                if (FlyingSaucers[i].Life != 0)
                {
                    return 0;
                }
                if (FighterSaucers[i].Life != 0)
                {
                    return 0;
                }
                if (AdvancedFighterSaucers[i].Life != 0)
                {
                    return 0;
                }
                if (CloakedSaucers[i].Life != 0)
                {
                    return 0;
                }
                // Mine layers have only 10 slots, so they are checked only during the first 10
                // passes of the shared loop.
                if (i < 10)
                {
                    if (MineLayer[i].Life != 0)
                    {
                        return 0;
                    }
                }
            }
            return 1;
        }
        /// <summary>
        /// Advances the shared SoundManager, then updates the looping beam sound.
        /// </summary>
        public void DoSoundFX(Microsoft.Xna.Framework.Content.ContentManager content)
        {
            Torrinix.Global.SoundManager.DoSoundFX();

            BomberLaser();
        }

        /// <summary>
        /// Keeps a single looping beam sound in step with the bomber saucers: it plays while at
        /// least one live saucer with an active laser is within 1280 of the player, and stops
        /// otherwise.
        /// </summary>
        public void BomberLaser()
        {
            int i;
            int ReturnRange = 0;
            int dosound = 0;
            for (i = 0; i < 50; i++)
            {
                if (FlyingSaucers[i].Life > 0 && FlyingSaucers[i].LaserActive == 1)
                {
                    // Uses the wrapped distance, so a saucer just across the world seam from the
                    // player still counts as near.
                    ShortestRoute((int)Torrinix.Global.PlayerInfo.Position.X, (int)FlyingSaucers[i].Position.X, ref ReturnRange);
                    if (ReturnRange < 1280)
                    {
                        dosound = 1;
                        // One qualifying saucer is enough, so the scan stops at the first one.
                        break;
                    }
                }
            }

            if (dosound == 1)
            {
                // Checking IsPlaying first keeps the loop from restarting every frame and stops it
                // only once.
                if (!Torrinix.Global.SoundManager.Saucer_BeamLaser.IsPlaying)
                {
                    Torrinix.Global.SoundManager.Saucer_BeamLaser.Play();
                }
            }
            else
            {
                if (Torrinix.Global.SoundManager.Saucer_BeamLaser.IsPlaying)
                {
                    Torrinix.Global.SoundManager.Saucer_BeamLaser.Stop();
                }
            }
        }

        public void SaucerEngineNoise()
        {
            int i;
            int ReturnRange = 0;
            for (i = 0; i < 50; i++)
            {
                if (FlyingSaucers[i].Life > 0)
                {
                    ShortestRoute((int)Torrinix.Global.PlayerInfo.Position.X, (int)FlyingSaucers[i].Position.X, ref ReturnRange);
                    if (ReturnRange < 1200)
                    {
                        return;
                    }
                }
                if (FighterSaucers[i].Life > 0)
                {
                    ShortestRoute((int)Torrinix.Global.PlayerInfo.Position.X, (int)FighterSaucers[i].Position.X, ref ReturnRange);
                    if (ReturnRange < 1200)
                    {
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Finds the shorter way from FromX to ToX on a loop of length MapMaxWidth. The distance is
        /// written to rtnRange, and the return value gives the direction: 1 for increasing x, -1
        /// for decreasing x, 0 when the points are the same.
        /// </summary>
        public int ShortestRoute(int FromX, int ToX, ref int rtnRange)
        {
            // Each input is wrapped by at most one MapMaxWidth, so it is normalised only when it
            // lies within one map width outside the range. A value exactly equal to MapMaxWidth is
            // left unchanged.
            if (FromX > MapMaxWidth)
            {
                FromX -= MapMaxWidth;
            }
            if (FromX < 0)
            {
                FromX += MapMaxWidth;
            }
            if (ToX > MapMaxWidth)
            {
                ToX -= MapMaxWidth;
            }
            if (ToX < 0)
            {
                ToX += MapMaxWidth;
            }
            // When both points coincide the method returns 0 with a range of 0.
            if (ToX == FromX)
            { // Same!
                rtnRange = 0;
                return 0;
            }
            // For example, with MapMaxWidth 4000, FromX 3900 and ToX 100, r1 = 100 + 100 = 200
            // through the seam and r2 = 3800 directly. Since r1 is shorter, the result is 200 with
            // direction 1.
            if ((ToX - FromX) < 0)
            {
                int r1 = ToX + (MapMaxWidth - FromX);
                int r2 = FromX - ToX;
                // On a tie, as when both routes are half the map, the seam route r1 is chosen.
                if (r1 > r2)
                {
                    rtnRange = r2;
                    return -1;
                }
                else
                {
                    rtnRange = r1;
                    return 1;
                }
            }
            else
            {
                // The mirror case: from 100 to 3900, r1 = 100 + 100 = 200 through the seam against
                // r2 = 3800 directly, so the result is 200 with direction -1.
                int r1 = FromX + (MapMaxWidth - ToX);
                int r2 = ToX - FromX;
                if (r1 > r2)
                {
                    rtnRange = r2;
                    return 1;
                }
                else
                {
                    rtnRange = r1;
                    return -1;
                }
            }
        }

        /// <summary>
        /// Stops the looping beam first, then every other effect in SoundManager.
        /// </summary>
        public void TerminateAudio()
        {
            if (Torrinix.Global.SoundManager.Saucer_BeamLaser.IsPlaying)
            {
                Torrinix.Global.SoundManager.Saucer_BeamLaser.Stop();
            }
            Torrinix.Global.SoundManager.StopSoundEffects();
        }

        /// <summary>
        /// Damages everything within 1280 wrapped x-distance of Position, ignoring height: ships
        /// lose Damage Life, balloons pop and drop crates, boulders are destroyed outright, and
        /// pooled bullets in range are cleared. It returns the total score from every kill.
        /// </summary>
        public int QuantumBomb(Microsoft.Xna.Framework.Vector2 Position, int Damage)
        {
            int i;
            int temprange = 0, ScoreValue = 0;
            // The strongest and longest vibration used in this class, at strength 1 for 500.
            Global.AddVibrate((float)1, 500);
            for (i = 0; i < 50; i++)
            {
                if (FlyingSaucers[i].Life > 0)
                {
                    // Only the distance from ShortestRoute is used, so the order of its two
                    // arguments does not matter here.
                    ShortestRoute((int)FlyingSaucers[i].Position.X, (int)Position.X, ref temprange);
                    if (temprange < 1280)
                    {
                        FlyingSaucers[i].Life -= Damage;
                        if (FlyingSaucers[i].Life <= 0)
                        {
                            FlyingSaucers[i].Life = 0;
                            Global.CreateExplosion(FlyingSaucers[i].Position, new Microsoft.Xna.Framework.Vector2(64, 64));
                            Global.SoundManager.CreateSoundClip("explosion");
                            // Unlike LaserFire, which returns one target's score, the score here
                            // adds up across all kills.
                            ScoreValue += FlyingSaucers[i].ScoreValue;
                        }
                        else
                        {
                            Global.SoundManager.CreateSoundClip("hitshield");
                        }
                    }
                }
            }
            for (i = 0; i < 50; i++)
            {
                if (FighterSaucers[i].Life > 0)
                {
                    ShortestRoute((int)FighterSaucers[i].Position.X, (int)Position.X, ref temprange);
                    if (temprange < 1280)
                    {
                        FighterSaucers[i].Life -= Damage;
                        if (FighterSaucers[i].Life <= 0)
                        {
                            FighterSaucers[i].Life = 0;
                            Global.CreateExplosion(FighterSaucers[i].Position, new Microsoft.Xna.Framework.Vector2(FighterSaucers[i].TextureSize.Z, FighterSaucers[i].TextureSize.W));
                            Global.SoundManager.CreateSoundClip("explosion");
                            ScoreValue += FighterSaucers[i].ScoreValue;
                        }
                        else
                        {
                            Global.SoundManager.CreateSoundClip("hitshield");
                        }
                    }
                }
                if (AdvancedFighterSaucers[i].Life > 0)
                {
                    ShortestRoute((int)AdvancedFighterSaucers[i].Position.X, (int)Position.X, ref temprange);
                    if (temprange < 1280)
                    {
                        AdvancedFighterSaucers[i].Life -= Damage;
                        if (AdvancedFighterSaucers[i].Life <= 0)
                        {
                            AdvancedFighterSaucers[i].Life = 0;
                            Global.CreateExplosion(AdvancedFighterSaucers[i].Position, new Microsoft.Xna.Framework.Vector2(AdvancedFighterSaucers[i].TextureSize.Z, AdvancedFighterSaucers[i].TextureSize.W));
                            Global.SoundManager.CreateSoundClip("explosion");
                            ScoreValue += AdvancedFighterSaucers[i].ScoreValue;
                        }
                        else
                        {
                            Global.SoundManager.CreateSoundClip("hitshield");
                        }
                    }
                }
                if (CloakedSaucers[i].Life > 0)
                {
                    ShortestRoute((int)CloakedSaucers[i].Position.X, (int)Position.X, ref temprange);
                    if (temprange < 1280)
                    {
                        CloakedSaucers[i].Life -= Damage;
                        if (CloakedSaucers[i].Life <= 0)
                        {
                            CloakedSaucers[i].Life = 0;
                            Global.CreateExplosion(CloakedSaucers[i].Position, new Microsoft.Xna.Framework.Vector2(CloakedSaucers[i].TextureSize.Z, CloakedSaucers[i].TextureSize.W));
                            Global.SoundManager.CreateSoundClip("explosion");
                            ScoreValue += CloakedSaucers[i].ScoreValue;
                        }
                        else
                        {
                            Global.SoundManager.CreateSoundClip("hitshield");
                        }
                    }
                }
            }
            for (i = 0; i < 10; i++)
            {
                if (MineLayer[i].Life > 0)
                {
                    ShortestRoute((int)MineLayer[i].Position.X, (int)Position.X, ref temprange);
                    if (temprange < 1280)
                    {
                        MineLayer[i].Life -= Damage;
                        if (MineLayer[i].Life <= 0)
                        {
                            MineLayer[i].Life = 0;
                            Global.CreateExplosion(MineLayer[i].Position, new Microsoft.Xna.Framework.Vector2(MineLayer[i].TextureSize.Z, MineLayer[i].TextureSize.W));
                            Global.SoundManager.CreateSoundClip("explosion");
                            ScoreValue += MineLayer[i].ScoreValue;
                        }
                        else
                        {
                            Global.SoundManager.CreateSoundClip("hitshield");
                        }
                    }
                }
            }
            for (i = 0; i < 5; i++)
            {
                if (Supplies[i].Active == 1)
                {
                    // Balloons in range pop and try to drop a crate through the same
                    // first-free-slot search used elsewhere, with no score.
                    ShortestRoute((int)Supplies[i].Position.X, (int)Position.X, ref temprange);
                    if (temprange < 1280)
                    {
                        Supplies[i].Active = 0;
                        Global.SoundManager.CreateSoundClip("balloonpop");
                        int j;
                        for (j = 0; j < 5; j++)
                        {
                            if (DropCrate[j].Active == 0)
                            {
                                break;
                            }
                        }
                        if (j < 5)
                        {
                            switch (Supplies[i].Type)
                            {
                                case 0:
                                    DropCrate[j].CreateCrate(Supplies[i].Position + Supplies[i].CrateDropOffset, Supplies[i].Speed, CrateTexture, new Microsoft.Xna.Framework.Rectangle(0, 0, CrateTexture.Width, CrateTexture.Height), new Microsoft.Xna.Framework.Vector2(CrateTexture.Width, CrateTexture.Height), 50, 0, 0);
                                    break;
                                case 1:
                                    DropCrate[j].CreateCrate(Supplies[i].Position + Supplies[i].CrateDropOffset, Supplies[i].Speed, CrateTexture, new Microsoft.Xna.Framework.Rectangle(0, 0, CrateTexture.Width, CrateTexture.Height), new Microsoft.Xna.Framework.Vector2(CrateTexture.Width, CrateTexture.Height), 0, 100, 0);
                                    break;
                                case 2:
                                    DropCrate[j].CreateCrate(Supplies[i].Position + Supplies[i].CrateDropOffset, Supplies[i].Speed, CrateTexture, new Microsoft.Xna.Framework.Rectangle(0, 0, CrateTexture.Width, CrateTexture.Height), new Microsoft.Xna.Framework.Vector2(CrateTexture.Width, CrateTexture.Height), 0, 0, 5000);
                                    break;
                            }
                        }
                    }
                }
            }

            float TempScale;

            for (i = 0; i < 50; i++)
            {
                // The explosion is scaled by Size.X/128. A boulder of size 64 gives a scale of
                // 0.5, so its explosion is drawn 32 units wide.
                TempScale = (float)0.0078125 * FallingBoulders[i].Size.X;
                if (FallingBoulders[i].Enabled && FallingBoulders[i].Enabled)
                {
                    ShortestRoute((int)FallingBoulders[i].Position.X, (int)Position.X, ref temprange);
                    if (temprange < 1280)
                    {
                        FallingBoulders[i].Enabled = false;
                        Global.CreateExplosion(FallingBoulders[i].Position, new Microsoft.Xna.Framework.Vector2(FallingBoulders[i].Size.X * TempScale, FallingBoulders[i].Size.Y * TempScale));
                        Global.SoundManager.CreateSoundClip("explosion");
                        // Each destroyed falling boulder adds 50 and each building boulder 100,
                        // the same as LaserFire.
                        ScoreValue += 50;
                    }
                }

            }


            for (i = 0; i < 10; i++)
            {
                TempScale = (float)0.0078125 * BuildingBoulders[i].Size.X;

                if (BuildingBoulders[i].Enabled)
                {
                    ShortestRoute((int)BuildingBoulders[i].Position.X, (int)Position.X, ref temprange);
                    if (temprange < 1280)
                    {
                        BuildingBoulders[i].Enabled = false;
                        Global.CreateExplosion(BuildingBoulders[i].Position, new Vector2(BuildingBoulders[i].Size.X * TempScale, BuildingBoulders[i].Size.Y * TempScale));
                        Global.SoundManager.CreateSoundClip("explosion");
                        ScoreValue += 100;
                    }
                }
            }
            for (i = 0; i < 50; i++)
            {
                // Setting Range to 0 removes each bullet in range; the loop covers the first 50
                // entries of Global.Bullets.
                if (Global.Bullets[i].Range > 0)
                {
                    ShortestRoute((int)Global.Bullets[i].Position.X, (int)Position.X, ref temprange);
                    if (temprange < 1280)
                    {
                        Global.Bullets[i].Range = 0;
                    }
                }
            }
            return ScoreValue;
        }

        // Spawns the balloons into the game world
        private void SpawnBalloons()
        {
            // The theory is that every balloon will be randomly generated once
            // Then if it is not available, it will continue until a balloon becomes
            // available.
            int index;
            int RNG;
            // A 1-in-300 roll per frame gates every balloon spawn, before any slot or budget
            // check.
            RNG = Global.RandomSeed.Next(300);
            if (RNG == 1)
            {
                // Takes the first balloon slot whose Active is 0. index reaches 5 only when all
                // five balloons are active.
                for (index = 0; index < 5; index++)
                {
                    if (Supplies[index].Active == 0)
                    {
                        break;
                    }
                }
                if (index > 4)
                {
                    return;
                }
                // The budget is checked after the slot search, so with no budget left the slot
                // simply stays empty.
                if (RemainingSupplies > 0)
                {
                    // Next(3) yields 0, 1 or 2, which chooses both the balloon texture and the
                    // Type passed last. That Type later selects the crate it drops.
                    RNG = Global.RandomSeed.Next(3);
                    switch (RNG)
                    {
                        case 0:
                            // Every balloon type spawns with the same size, collision box and
                            // crate drop offset, and all of them receive MapMaxWidth, 50 and the
                            // base saucer speed.
                            Supplies[index].CreateBalloon(MapMaxWidth, 50, SaucerMaxSpeed, Global.TextureManager.Balloon, new Microsoft.Xna.Framework.Vector2(64, 64), new Microsoft.Xna.Framework.Rectangle(17, 2, 48, 38), new Microsoft.Xna.Framework.Vector2(24, 41), 0);
                            break;
                        case 1:
                            Supplies[index].CreateBalloon(MapMaxWidth, 50, SaucerMaxSpeed, Global.TextureManager.BalloonFireRate, new Microsoft.Xna.Framework.Vector2(64, 64), new Microsoft.Xna.Framework.Rectangle(17, 2, 48, 38), new Microsoft.Xna.Framework.Vector2(24, 41), 1);
                            break;
                        case 2:
                            Supplies[index].CreateBalloon(MapMaxWidth, 50, SaucerMaxSpeed, Global.TextureManager.BalloonInvuln, new Microsoft.Xna.Framework.Vector2(64, 64), new Microsoft.Xna.Framework.Rectangle(17, 2, 48, 38), new Microsoft.Xna.Framework.Vector2(24, 41), 2);
                            break;
                        default:
                            // This is all manner of break down but who cares - there are only 3 to use!
                            break;
                    }
                    
                    // One balloon budget is spent for each balloon spawned.
                    RemainingSupplies--;
                }
            }
        }
    }
}
