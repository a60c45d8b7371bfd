/*
 * Models the player's ship for each frame. CheckUserInput turns keyboard and gamepad state into
 * changes of Motion, Direction, animation indices and timers; it also fires lasers into
 * Global.LaserShots through the AI manager, triggers quantum bombs and raises the pause screen.
 * MovePlayer applies Motion to Position scaled by elapsed time, wraps X, clamps Y and damps
 * Motion, and CheckBullets tests the shared bullet pool against the hitbox. Motion is the hand-off
 * between input and movement, and every timer is a millisecond countdown reduced by the elapsed
 * time passed in. CheckUserInput needs Global.RandomSeed set whenever InvulnerableTimeout is
 * positive.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Torrinix
{
    public class Player
    {
        public string Name;
        public Vector2 Position;
        /// <summary>
        /// Starts at 100. Bullet hits subtract from it with no floor, and input is ignored once it
        /// is 0 or less.
        /// </summary>
        public int Life;
        public int Direction;       // 0 = Left / 1 = Right
        public int AnimationFrame;      //  0 = Level-H / 1 = Climb / 2 = Forward / 3 = Turn

        public Rectangle CollisionBox = new Rectangle(0, 0, 0, 0);     // Size of CollisionBox

        public int AnimationSourceIndex;                                // Used by the Climb Frame to move from on jet thruster to the other.
        private float NextAnimChange;                                   // Whilst climbing, this time tell you when to change the AnimationSourceIndex.

        /// <summary>
        /// Velocity in pixels per 60 ms of game time. Input keeps each axis within -20 to 20, and
        /// MovePlayer damps it on every call.
        /// </summary>
        public Vector2 Motion;
        /// <summary>
        /// Offset from Position where lasers start; when facing left, the X part is adjusted by
        /// subtracting 64.
        /// </summary>
        public Vector2 FirePoint;
        /// <summary>
        /// Milliseconds until the blaster may fire again; firing needs it to be exactly 0.
        /// </summary>
        public float FireRate;
        /// <summary>
        /// Subtracted from the 200 ms shot interval until FireBoostTimeout runs out.
        /// </summary>
        public int FireBoost;
        public int FireBoostTimeout;
        public bool Invulnerable;
        public int InvulnerableTimeout;
        /// <summary>
        /// Random value from 0 to 19, redrawn on every call while invulnerability counts down.
        /// </summary>
        public int InvulnFrame;
        public int Score;
        public int LevelStartScore;                                     // Score can be revered to when you continue.
        public int QuantumBombs;
        /// <summary>
        /// Milliseconds before the next bomb may go off; it must reach exactly 0.
        /// </summary>
        public int QuantumBombDelay;
        /// <summary>
        /// Milliseconds of bomb flash left, set to 500 for each bomb.
        /// </summary>
        public float QuantumFlash;

        /// <summary>
        /// Default setup: FirePoint (60,18), a 64×32 hitbox centred on Position, and three bombs
        /// ready with no cooldown. Name is left null.
        /// </summary>
        public Player() 
        {
            Position.X = 0;
            Position.Y = 0;
            Direction = 1;
            Motion.X = 0;
            Motion.Y = 0;
            Life = 100;
            FirePoint = new Vector2(60, 18);
            FireRate = 0;

            // Can alter these offsets to change the Player's Hitbox, although it always covers the full sprite.
            CollisionBox = new Rectangle(-32, -16, 64, 32);

            QuantumBombs = 3; ;
            QuantumBombDelay = 0;
            InvulnFrame = 0;

            LevelStartScore = 0;
        }

        /// <summary>
        /// Named setup with FirePoint (64,18) and a hitbox supplied by the caller. Its 2000 ms bomb
        /// cooldown means no bomb can trigger until that much elapsed time has been passed to
        /// CheckUserInput.
        /// </summary>
        public Player(string PlayerName, float PosX, float PosY, Rectangle CollisionRect)
        {
            Name = PlayerName;
            Position.X = PosX;
            Position.Y = PosY;
            Motion.X = 0;
            Motion.Y = 0;
            Life = 100;
            Direction = 1;
            FirePoint = new Vector2(64, 18);
            FireRate = 0;

            InvulnFrame = 0;
            // Can alter these offsets to change the Player's Hitbox
            CollisionBox = CollisionRect;

            QuantumBombs = 3; ;
            QuantumBombDelay = 2000;

            LevelStartScore = 0;
        }

        /// <summary>
        /// Runs once per frame with the elapsed milliseconds. It advances every timer first, then
        /// reads keys and the left stick only while Life is above 0, adjusting Motion and
        /// Direction, firing and bombing. Keyboard and pad are checked separately, so both can act
        /// in one call and double the thrust. The pause check sits outside the Life test, so
        /// pausing still works after death.
        /// </summary>
        public void CheckUserInput(int TimeExpMS, AIManager AI)
        {
            // Thruster flicker: AnimationSourceIndex alternates between 0 and 1 every 100 ms.
            // NextAnimChange starts at 0, so the first call with positive time switches at once.
            NextAnimChange -= TimeExpMS;

            if (NextAnimChange < 0)
            {
                AnimationSourceIndex++;

                if (AnimationSourceIndex > 1)
                {
                    AnimationSourceIndex = 0;
                }

                NextAnimChange = 100;
            }

            // Reset on each call. The inputs below raise it to 2 for horizontal thrust, 1 for
            // climbing while thrusting, or 3 for diving while thrusting.
            AnimationFrame = 0;

            // Update Timers...
            if (FireBoostTimeout > 0)
            {
                FireBoostTimeout -= TimeExpMS;
                // The boost ends once the countdown drops below 1 ms.
                if (FireBoostTimeout < 1)
                {
                    FireBoost = 0;
                    FireBoostTimeout = 0;
                }
            }

            if (InvulnerableTimeout > 0)
            {
                InvulnerableTimeout -= TimeExpMS;
                // Reads Global.RandomSeed, which is null, and so fails here, until UpdateSeed has
                // run.
                InvulnFrame = Global.RandomSeed.Next(20);
                if (InvulnerableTimeout < 1)
                {
                    Invulnerable = false;
                    InvulnerableTimeout = 0;
                }
            }

            // The keyboard is always read for PlayerIndex.One, while the pad follows
            // Global.Controller.
            KeyboardState keyboard = Keyboard.GetState(PlayerIndex.One);
            GamePadState pad1 = GamePad.GetState(Global.Controller);

            if (QuantumBombDelay > 0)
            {
                QuantumBombDelay -= TimeExpMS;
                // Clamped to 0 because the bomb trigger tests for exactly 0.
                if (QuantumBombDelay < 0)
                    QuantumBombDelay = 0;
            }

            if (QuantumFlash > 0)
            {
                QuantumFlash -= TimeExpMS;
                if (QuantumFlash <= 0)
                {
                    QuantumFlash = 0;
                }
            }

            // Move according to keyboard
            if (Life > 0)       // Player is alive and able to interact with controls.
            {
                if ((keyboard.IsKeyDown(Keys.D)) || (keyboard.IsKeyDown(Keys.Right)))
                {
                    if (Direction == 1)     // If the ship's facing in the intended direction accelerate, otherwise flip the ship.
                    {
                        // Keyboard thrust adds 2 per call, up to 20. When the ship faces the other
                        // way, the call only flips Direction and adds nothing.
                        Motion.X += 2;

                        if (Motion.X > 20)
                        {
                            Motion.X = 20;
                        }

                        AnimationFrame = 2;
                    }
                    else
                    {
                        Direction = 1;
                    }
                }

                if (pad1.ThumbSticks.Left.X > 0)
                {
                    if (Direction == 1)     // If the ship's facing in the intended direction accelerate, otherwise flip the ship.
                    {
                        Motion.X += 2;

                        // The stick caps speed at 20 times its deflection, and the cap is
                        // truncated. At 0.73 the cap is 14, so a Motion.X of 16 drops to 14; a
                        // faster ship slows to the cap whenever the stick is held.
                        if (Motion.X > (20 * pad1.ThumbSticks.Left.X))
                        {
                            Motion.X = (int)(20 * pad1.ThumbSticks.Left.X);
                        }
                        AnimationFrame = 2;
                    }
                    else
                    {
                        // Only a deflection over 0.5 turns the ship, so a light push against the
                        // facing does nothing.
                        if (pad1.ThumbSticks.Left.X > 0.5f)
                        {
                            Direction = 1;
                        }
                    }
                }

                if ((keyboard.IsKeyDown(Keys.A)) || (keyboard.IsKeyDown(Keys.Left)))
                {
                    if (Direction == 0)     // If the ship's facing in the intended direction accelerate, otherwise flip the ship.
                    {
                        Motion.X -= 2;

                        if (Motion.X < -20)
                        {
                            Motion.X = -20;
                        }

                        AnimationFrame = 2;
                    }
                    else
                    {
                        Direction = 0;
                    }
                }

                if (pad1.ThumbSticks.Left.X < 0)
                {
                    if (Direction == 0)     // If the ship's facing in the intended direction accelerate, otherwise flip the ship.
                    {
                        Motion.X -= 2;

                        // Mirror of the rightward cap: at -0.5 the floor is -10.
                        if (Motion.X < (20 * pad1.ThumbSticks.Left.X))
                        {
                            Motion.X = (int)(20 * pad1.ThumbSticks.Left.X);
                        }
                        AnimationFrame = 2;
                    }
                    else
                    {
                        if (pad1.ThumbSticks.Left.X < -0.5f)
                        {
                            Direction = 0;
                        }
                    }

                }

                if ((keyboard.IsKeyDown(Keys.S)) || (keyboard.IsKeyDown(Keys.Down)))
                {
                    // Vertical thrust is 3 per call, capped at 20 downward.
                    Motion.Y += 3;

                    if (Motion.Y > 20)
                    {
                        Motion.Y = 20;
                    }

                    // Becomes frame 3 only when horizontal thrust already set frame 2 in this
                    // call; diving alone keeps frame 0.
                    if (AnimationFrame != 0)
                    {
                        AnimationFrame = 3;
                    }
                }

                if (pad1.ThumbSticks.Left.Y < -0)
                {
                    Motion.Y += 3;

                    if (Motion.Y > (20 * -pad1.ThumbSticks.Left.Y))
                    {
                        Motion.Y = (int)(20 * -pad1.ThumbSticks.Left.Y);
                    }

                    if (AnimationFrame != 0)
                    {
                        AnimationFrame = 3;
                    }
                }

                if ((keyboard.IsKeyDown(Keys.W)) || (keyboard.IsKeyDown(Keys.Up)))
                {
                    Motion.Y -= 3;

                    if (Motion.Y < -20)
                    {
                        Motion.Y = -20;
                    }

                    // Climbing alone keeps frame 0. With thrust it becomes 1, which also replaces
                    // the 3 set when down and up are both held.
                    if (AnimationFrame == 0)
                    {
                        AnimationFrame = 0;
                    }
                    else
                    {
                        AnimationFrame = 1;
                    }
                }

                if (pad1.ThumbSticks.Left.Y > 0)
                {
                    Motion.Y -= 3;

                    if (Motion.Y < (20 * (pad1.ThumbSticks.Left.Y * -1)))
                    {
                        Motion.Y = (int)(20 * (pad1.ThumbSticks.Left.Y * -1));
                    }

                    if (AnimationFrame == 0)
                    {
                        AnimationFrame = 0;
                    }
                    else
                    {
                        AnimationFrame = 1;
                    }
                }



                // Fire the main blaster if time has elapsed... press space, RightTrigger or A
                if (FireRate != 0)
                {
                    // FireRate is clamped to 0 so that the exact test below can pass.
                    FireRate -= TimeExpMS;
                    if (FireRate < 0)
                    {
                        FireRate = 0;
                    }
                }

                if ((FireRate == 0) && (keyboard.IsKeyDown(Keys.Space) ||
                    pad1.IsButtonDown(Buttons.RightTrigger) || pad1.IsButtonDown(Buttons.A)))
                {
                    // Takes the first idle laser among the 10. If all are live, no shot is fired
                    // and FireRate stays 0, so the next call tries again.
                    for (int Cnt = 0; Cnt < 10; Cnt++)
                    {
                        if (Global.LaserShots[Cnt].LifeSpan == 0)
                        {
                            Rectangle DrawRect;
                            if (Direction == 1)
                            {
                                // AI.LaserFire returns the score earned and the beam rectangle,
                                // which Laser.Fire stores with a life of 3.
                                Score += AI.LaserFire(new Vector2(((int)Position.X) + (int)FirePoint.X, ((int)Position.Y) + (int)FirePoint.Y), Direction, out DrawRect, 100, 1280, 3);
                            }
                            else
                            {
                                // Facing left, the muzzle X becomes Position.X + FirePoint.X - 64.
                                // That is 4 pixels left of Position with FirePoint 60, or Position
                                // itself with 64.
                                Score += AI.LaserFire(new Vector2((((int)Position.X + ((int)FirePoint.X - 64))), ((int)Position.Y) + (int)FirePoint.Y), Direction, out DrawRect, 100, 1280, 3);
                            }

                            Global.LaserShots[Cnt].Fire(DrawRect, Direction);
                            Global.SoundManager.CreateSoundClip("playerlaser");
                            // The next shot comes after 200 ms minus the boost, so FireBoost 50
                            // gives 150 ms.
                            FireRate = (200 - FireBoost);
                            break;
                        }
                    }

                }

                // Check to see if we need to trigger the Quantum Bomb... press return, B or LeftTrigger
                if (((keyboard.IsKeyDown(Keys.Enter)) || pad1.IsButtonDown(Buttons.B) || pad1.IsButtonDown(Buttons.LeftTrigger)) && (QuantumBombs > 0)&& (QuantumBombDelay == 0))
                {
                    // The bomb's score goes to Global.PlayerInfo, which is this instance's Score
                    // only when this instance is that same object. Each bomb costs one charge,
                    // locks bombs for 2000 ms and starts a 500 ms flash.
                    Global.PlayerInfo.Score += Global.AI.QuantumBomb(Position, 1280);
                    QuantumBombs--;
                    QuantumBombDelay = 2000;
                    QuantumFlash = 500;
                }
            }

            // Check to see if Escape has been pressed, if so, trigger Pause... press escape or start
            if (keyboard.IsKeyDown(Keys.Escape) || keyboard.IsKeyDown(Keys.P) || pad1.IsButtonDown(Buttons.Start))       
            {
                // Pause flags Global.Pause, switches to menu index 3, resets the pause form and
                // silences AI audio. The 1000 ms bomb cooldown blocks bombs until that much time
                // passes through later CheckUserInput calls.
                Global.Pause = 1;
                Global.DisplayMenuIndex = 3;
                Global.PauseScreen.ResetForm();
                Global.AI.TerminateAudio();
                QuantumBombDelay = 1000;
            }

            // When sinking with no horizontal speed, the thrusters are shown off. Setting
            // NextAnimChange to 0 makes the next call flip the index to 1.
            if (Motion.Y > 0 && Motion.X == 0)
            {
                AnimationSourceIndex = 0;     // Turn off the thrusters
                NextAnimChange = 0;
            }

        }

        /// <summary>
        /// Applies Motion to Position, scaled so that a Motion of 1 moves one pixel per 60 ms;
        /// timems 30 with Motion.X 20 moves 10 pixels. It then damps Motion and returns the
        /// horizontal Motion from before damping.
        /// </summary>
        public float MovePlayer(int MaxX, int MaxY, int timems)
        {
            float XMove;
            float realTime;

            realTime = 0.016666668f * timems;

            Position.X += Motion.X * realTime;
            // X wraps once in each direction, which keeps it within 0 to MaxX for moves shorter
            // than MaxX.
            if (Position.X > MaxX)
            {
                Position.X -= MaxX;
            }

            if (Position.X < 0)
            {
                Position.X += MaxX;
            }

            XMove = Motion.X;       // Store the X Move distance, so I can tilt the play graphic... jus for fun.

            Position.Y += Motion.Y * realTime;

            // Y is held between 32 and MaxY, and hitting either edge cancels vertical motion.
            if (Position.Y < 32)
            {
                Position.Y = 32;
                Motion.Y = 0;
            }

            if (Position.Y > MaxY)
            {
                Position.Y = MaxY;
                Motion.Y = 0;
            }

            // Horizontal drag is 1 per call regardless of timems, so a Motion.X of 20 stops after
            // 20 calls without input.
            if (Motion.X < 0)
            {
                Motion.X += 1;
            }

            if (Motion.X > 0)
            {
                Motion.X -= 1;
            }

            // Vertical drag is 2 per call. Without this snap, an odd speed would swing between 1
            // and -1 forever. Example: 3 becomes 1, then 0.
            if ((Motion.Y == 1) || (Motion.Y == -1))
            {
                Motion.Y = 0;
            }

            if (Motion.Y < 0)
            {
                Motion.Y += 2;
            }
            if (Motion.Y > 0)
            {
                Motion.Y -= 2;
            }

            return XMove;
        }


        /// <summary>
        /// Tests every active bullet (Range above 0) against the hitbox placed at Position. A hit
        /// sets the bullet's Range to 0 and subtracts its MaxDamage from Life unless Invulnerable.
        /// It also plays the hit sound and starts a 0.5 rumble for 250 ms, even when the player is
        /// invulnerable.
        /// </summary>
        public void CheckBullets(int MapWidth)
        {
            int Cnt;
            Rectangle Target = new Rectangle((int)(CollisionBox.Left + Position.X),
                                            (int)(CollisionBox.Y + Position.Y),
                                            CollisionBox.Width, CollisionBox.Height);

            for (Cnt = 0; Cnt < 50; Cnt++)
            {
                if (Global.Bullets[Cnt].Range > 0)       // if active...
                {
                    int HorizontalDist;

                    // Horizontal distance is measured along the wrapping map. It starts from the
                    // hitbox's left edge when facing right and from its right edge when facing
                    // left, and rtnRange is never negative.
                    if (Direction == 1)
                    {
                        Global.ShortestRoute((int)(Position.X + CollisionBox.Left), (int)Global.Bullets[Cnt].Position.X, out HorizontalDist, MapWidth);
                    }
                    else
                    {
                        Global.ShortestRoute((int)(Position.X + CollisionBox.Right), (int)Global.Bullets[Cnt].Position.X, out HorizontalDist, MapWidth);
                    }
                    
                    // The distance must lie between the box's Left and Right offsets, which with
                    // the default box (-32 to 32) means under 32 pixels. Vertically, the bullet
                    // must sit strictly inside the box.
                    if ((HorizontalDist > CollisionBox.Left) && (HorizontalDist < CollisionBox.Right) &&
                            (Target.Top < Global.Bullets[Cnt].Position.Y) && (Target.Bottom > Global.Bullets[Cnt].Position.Y))  // in collision area?
                    {
                        Global.Bullets[Cnt].Range = 0;
                        if (Invulnerable == false)
                        {
                            Life -= Global.Bullets[Cnt].MaxDamage;
                        }
                        Global.SoundManager.CreateSoundClip("playerhit");
                        Global.AddVibrate(0.5f, 250);
                    }
                }
            }
        }

        /// <summary>
        /// Stops the ship's movement sound and the saucer beam sound instances.
        /// </summary>
        public void StopSounds()
        {
            Global.SoundManager.Player_Move.Stop();
            Global.SoundManager.Saucer_BeamLaser.Stop();
        }
    }
}
