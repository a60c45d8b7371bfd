/*
 * Runs a race for up to four players, each a SwingingSanta driven by its own gamepad or the
 * keyboard, on top of the shared HangBase level, drawing and light logic. Controller slots chosen
 * with SetControllerActive take effect on Reset, which rebuilds players, level lists and timers.
 * Update advances in fixed 30 ms steps: players press the shown button to jump to their next move
 * point, and when the button events are used up CheckForRoundComplete takes a life from anyone who
 * did not leave the current house and eliminates players at zero. Automate then walks the
 * stragglers forward before the next house index begins, and the race ends with a save once one
 * player remains.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;
using System.Linq;
using Secret_Santa;

namespace Secret_Santa
{
	public class Multiplayer_Race : HangBase
	{
		/// <summary>
		/// While true the round has ended and Automate moves players instead of their own input;
		/// set by CheckForRoundComplete and cleared by Automate or Reset.
		/// </summary>
		private bool automatemotion;
		/// <summary>
		/// False from a round's end until Automate finishes; GetMoveZone reads it to choose between
		/// the two climb states.
		/// </summary>
		private bool resumeandcontinue;
		/// <summary>
		/// Matched against the Z of each player's first move point to tell who is still at the
		/// house of this round; Automate increments it.
		/// </summary>
		private int currenthouseindex;
		/// <summary>
		/// Shared blink clock for the faded look of damaged players, kept in the 0 to 4000 range by
		/// CheckLights.
		/// </summary>
		private int blinktimer;

		/// <summary>
		/// Slots playing this race; eliminations clear entries here, and Reset refills it from
		/// startingcontrollers.
		/// </summary>
		private bool[] controllers = new bool[4];
		/// <summary>
		/// Slots picked before the race starts, indexed by PlayerIndex value.
		/// </summary>
		private bool[] startingcontrollers = new bool[4];
		/// <summary>
		/// Per-player status message shown after a round; an empty string means nothing is drawn
		/// for that slot.
		/// </summary>
		private string[] roundtext = new string[4];

		/// <summary>
		/// Content loads first because LoadObjects places players using BuildingTextureOne's
		/// height; the players made here are all replaced by Reset with one PlayerIndex per slot.
		/// </summary>
		public Multiplayer_Race(ContentManager content)
		{
			this.LoadContent(content);
			Initialise(content);
			this.player = new SwingingSanta[4];
			this.Player[0] = new SwingingSanta(PlayerIndex.One);
			this.Player[1] = new SwingingSanta(PlayerIndex.One);
			this.Player[2] = new SwingingSanta(PlayerIndex.One);
			this.Player[3] = new SwingingSanta(PlayerIndex.One);
			this.LoadObjects();
		}

		public void SetControllerActive(PlayerIndex controllerindex, bool activestate)
		{
			// Values outside 0 to 3 match no case and change nothing.
			switch ((int)controllerindex)
			{
					case 0:
						startingcontrollers[0] = activestate;
						break;
					case 1:
						startingcontrollers[1] = activestate;
						break;
					case 2:
						startingcontrollers[2] = activestate;
						break;
					case 3:
						startingcontrollers[3] = activestate;
						break;
			}

		}

		~Multiplayer_Race()
		{
		}

		/// <summary>
		/// Gives each slot marked in controllers three lives and turns the others off, then clears
		/// every round message; player must already hold four players, so Reset calls this only
		/// after building them.
		/// </summary>
		public void InitialiseControllers()
		{
			for (int i = 0; i < controllers.Length; i++)
			{
				if (controllers[i])
				{
					player[i].Active = true;
				    player[i].Lives = 3;
				}
			    else
				{
					player[i].Active = false;
				}
				roundtext[i] = string.Empty;
			}
		}

		/// <summary>
		/// Returns true when the screen should switch away, either because a player's own input
		/// moved displayindex to 0 or because B or R was pressed while paused. buttondelay must be
		/// 0 before Start, Back, A, B, G or R count, which keeps one held press from both pausing
		/// and resuming.
		/// </summary>
		public override bool GetUserInput(ref int displayindex, SoundManager soundeffects, ref bool paused, ref int buttondelay, ContentManager content)
		{
			this.CheckForMusicInput(soundeffects, content, 30);
			if (!paused)
			{
				// During automated motion no per-player input is read, so players cannot act while
				// the round-end walk plays.
				if (!automatemotion)
				{
					for (int i = 0; i < player.Length; i++)
					{
						if (player[i].Active) player[i].CheckPlayerInput(player[i].GameController, soundeffects, ref displayindex, ref paused, ref buttondelay);
					}
				}
				// A player's input handler can set displayindex to 0 to leave, which ends input
				// handling for this frame.
				if (displayindex == 0)
				{
					return true;
				}
				// Start or Back on any playing controller pauses the game.
				if ((buttondelay == 0) && (CheckAllInputs(Buttons.Start, (int)PlayerIndex.One) || CheckAllInputs(Buttons.Back, (int)PlayerIndex.One)))
				{
					paused = true;
				}
			}
			else
			{
				KeyboardState keystate = Keyboard.GetState();
				if (buttondelay == 0)
				{
					// A resume check comes before the quit check, so holding both A and B resumes.
					if (CheckAllInputs(Buttons.A, (int)PlayerIndex.One) || keystate.IsKeyDown(Keys.G))
					{
						paused = false;
					}
					else if (CheckAllInputs(Buttons.B, (int)PlayerIndex.One) || keystate.IsKeyDown(Keys.R))
					{
						displayindex = 0;
						paused = false;
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Runs only for a player standing still (Moving is 0), so presses during a jump are not
		/// judged. The gamepad is checked first and the keyboard only when the gamepad gave no
		/// answer; a result of 1 is a hit, 0 a wrong press and -1 nothing. A hit, or debug mode,
		/// pops the first move point and returns the offset to it, e.g. position (100, 300) and
		/// point (260, 280) give (160, -20); otherwise the result is zero.
		/// </summary>
		protected override Vector2 CheckInputs(SoundManager soundfx, int p)
		{
			Vector2 moveby = new Vector2(0f, 0f);
			if (player[p].Moving == 0)
			{
				bool buttonpressed = false;
				KeyboardState keystate;
				GamePadState gamepadstate = GamePad.GetState(player[p].GameController);
				int buttoneventresult = this.buttonevents.CheckUserInput(gamepadstate, p);
				switch (buttoneventresult)
				{
						case 1:
							{
								// A correct press lengthens the streak and works off one earlier
								// mistake, never going below zero.
								player[p].InARow++;
								if (player[p].Mistakes > 0)
								{
									player[p].Mistakes--;
								}
								buttonpressed = true;
								player[p].LightUsed = true;
								break;
							}
						case 0:
							{
								// A wrong press adds a mistake, restarts the streak and plays the
								// miss sound.
								player[p].Mistakes++;
								player[p].InARow = 0;
								soundfx.CreateSoundClip("miss");
								player[p].LightUsed = true;
								buttonpressed = false;
								break;
							}
						case -1:
						{
							// Try the keyboard just in case
							keystate = Keyboard.GetState();
							buttoneventresult = this.buttonevents.CheckUserInput(keystate, p);
							switch (buttoneventresult)
							{
									case 1:
										player[p].InARow++;
										if (player[p].Mistakes > 0)
										{
											player[p].Mistakes--;
										}
										buttonpressed = true;
										player[p].LightUsed = true;
										break;
									case 0:
										player[p].Mistakes++;
										player[p].InARow = 0;
										soundfx.CreateSoundClip("miss");
										player[p].LightUsed = true;
										buttonpressed = false;
										break;
							}
							break;
						}
				}
				// A button event that passed without being answered also counts as a mistake, even
				// when a press was judged this step.
				if (buttonevents.CheckForMissedEvent(p))
				{
					player[p].Mistakes++;
				}
				// Debug mode forces a jump every idle step whether or not a button was hit.
				if (buttonpressed | this.debugmode)
				{
					lightsmissed = 0;
					moveby = player[p].MoveBy;
					moveby.X = player[p].MovePoints[0].X - player[p].Position.X;
					moveby.Y = player[p].MovePoints[0].Y - player[p].Position.Y;
					player[p].MovePoints.RemoveAt(0);
					player[p].MoveBy = moveby;
					// Moving set to 1 marks the player as travelling; MovePlayers counts the
					// offset down and sets Moving back to 0 when done.
					player[p].Moving = 1;
					player[p].LightUsed = true;
					soundfx.CreateSoundClip("hit");
				}
			}
			return moveby;
		}

		/// <summary>
		/// Ends a round once all button events for the playing controllers are used and at least
		/// one active player's next move point lies past the current house. Each living player
		/// whose next point is still at the current house loses a life, and one reaching zero falls
		/// out and loses its controller slot. The guard on automatemotion keeps a round from being
		/// scored twice, since Update calls this for each player in every step.
		/// </summary>
		public void CheckForRoundComplete()
		{
			int aliveccount = 0;
			if (buttonevents.CheckForAllUsed(this.controllers))
			{
				// Counts active players who have advanced beyond the current house; with none the
				// round waits.
				byte iscompete = 0;
				for (int i = 0; i < player.Length; i++)
				{
				    if (player[i].Active)
				    {
				        if (player[i].MovePoints[0].Z != currenthouseindex)
				        {
				            iscompete++;
				        }
				    }
				}
				if (!automatemotion && (iscompete > 0))
				{
					// Starts at four and drops for every slot that is inactive, out of lives or
					// eliminated now; e.g. three joined players and one knocked out give 4 - 1 - 1
					// = 2, so the race goes on.
					int numberofplayers = 4;
					for (int i = 0; i < player.Length; i++)
					{
						if (player[i].Lives > 0 && player[i].Active)
						{
						    if (player[i].MovePoints.Count() > 0)
						    {
						        if (this.currenthouseindex == player[i].MovePoints[0].Z)
						        {
						            player[i].Lives--;
						            switch (player[i].Lives)
						            {
						                case 0:
						                    // Moving 4 is the falling state that DrawSanta draws
						                    // with the falling texture.
						                    player[i].Moving = 4;
						                    numberofplayers--;
						                    player[i].Active = false;
						                    this.controllers[i] = false;
						                    roundtext[i] = gamerservicesmanager.PlayerNames[i] + " Is Out Of The Race";
						                    break;
                                        case 2:
                                            roundtext[i] = gamerservicesmanager.PlayerNames[i] + " Is Falling Behind";
                                            break;
						                case 1:
						                    roundtext[i] = gamerservicesmanager.PlayerNames[i] + " Is Fading Away";
						                    break;
						            }
						        }
						        else
						        {
						            //The player is still alive and mentioned in an entry
						            aliveccount++;
						            roundtext[i] = gamerservicesmanager.PlayerNames[i] + " Is Leading The Way";
						        }
						    }
						}
						else
						{
							numberofplayers--;
							roundtext[i] = string.Empty;
						}
					}

					// One remaining player wins: the score is saved, game over begins and keydelay
					// holds off the game-over menu input for 500 ms.
					if (numberofplayers == 1)
					{
						// Someone has won!
						keydelay = 500;
						this.SaveGame();
						this.gameplaystate = 2; 
					}
					// Hands the players to Automate, which ends the round when every active player
					// has passed the current house.
					automatemotion = true;
					resumeandcontinue = false;
					// Clears pending button events so nothing is left to judge while players are
					// walked forward.
					this.buttonevents.ClearScroller();
				}
			}
		}

		/// <summary>
		/// Loads every texture and font the race draws; player one's Santa textures come from the
		/// Units folder itself and players two to four from their own PlayerN subfolders.
		/// </summary>
		private void LoadContent(ContentManager content)
		{
			this.BackgroundSkyTexture = content.Load<Texture2D>("SantaDash/LevelContent/background");
			this.BackLayerTexture = content.Load<Texture2D>("SantaDash/LevelContent/backgroundlayer1");
			this.MiddleLayerTexture = content.Load<Texture2D>("SantaDash/LevelContent/backgroundlayer2");
			this.FrontLayerTexture = content.Load<Texture2D>("SantaDash/LevelContent/ground");
			this.SnowTexture = content.Load<Texture2D>("SantaDash/LevelContent/snowflake");
			this.MusicPlayerTexture = content.Load<Texture2D>("SantaDash/LevelContent/musicplayer");

			this.BuildingTextureOne = content.Load<Texture2D>("SantaDash/Buildings/houseone");
			this.BuildingTextureTwo = content.Load<Texture2D>("SantaDash/Buildings/housetwo");
			this.BuildingTextureThree = content.Load<Texture2D>("SantaDash/Buildings/housethree");
			this.WindowCandleTexture = content.Load<Texture2D>("SantaDash/Buildings/windowcandle");
			this.WindowBoyTexture = content.Load<Texture2D>("SantaDash/Buildings/windowboy");
			this.WindowGirlTexture = content.Load<Texture2D>("SantaDash/Buildings/windowgirl");
			this.WindowIdleTexture = content.Load<Texture2D>("SantaDash/Buildings/windowstatic");
			this.ChimneyTextureOne = content.Load<Texture2D>("SantaDash/Buildings/houseonetotwo");
			this.ChimneyTextureTwo = content.Load<Texture2D>("SantaDash/Buildings/housetwotothree");
			this.ChimneyTextureThree = content.Load<Texture2D>("SantaDash/Buildings/housethreetoone");

		    this.santatexture = new Texture2D[4];
		    this.santafallingtexture = new Texture2D[4];
		    this.SantaClimbingTexture = new Texture2D[4];
		    this.santajumpingontexture = new Texture2D[4];
            SantaTexture[0] = content.Load<Texture2D>("SantaDash/Units/walkingsanta");
            SantaFallingTexture[0] = content.Load<Texture2D>("SantaDash/Units/santafalling");
            SantaClimbingTexture[0] = content.Load<Texture2D>("SantaDash/Units/climbingsanta");
            SantaJumpingOnTexture[0] = content.Load<Texture2D>("SantaDash/Units/jumpingsantaon");

		    // i runs 2 to 4 to match the folder names and is stored at i - 1, filling slots 1 to
		    // 3.
		    for (int i = 2; i < 5; i++)
		    {
                SantaTexture[i - 1] = content.Load<Texture2D>("SantaDash/Units/Player" + i.ToString() + "/walkingsanta");
                SantaFallingTexture[i - 1] = content.Load<Texture2D>("SantaDash/Units/Player" + i.ToString() + "/santafalling");
                SantaClimbingTexture[i - 1] = content.Load<Texture2D>("SantaDash/Units/Player" + i.ToString() + "/climbingsanta");
                SantaJumpingOnTexture[i - 1] = content.Load<Texture2D>("SantaDash/Units/Player" + i.ToString() + "/jumpingsantaon");
		    }


			this.WireTexture = content.Load<Texture2D>("SantaDash/Buildings/wire");
			this.LightTexture = content.Load<Texture2D>("SantaDash/Lights/light");
			this.ButtonsTexture = content.Load<Texture2D>("SantaDash/Lights/buttons");
			this.BorderTexture = content.Load<Texture2D>("SantaDash/Lights/borders");
			this.DebugGreenTexture = content.Load<Texture2D>("SantaDash/Objects/debuggreen");
			this.DebugRedTexture = content.Load<Texture2D>("SantaDash/Objects/debug");
			this.GameOverTexture = content.Load<Texture2D>("SantaDash/Menus/youwin");

			SnowmanTexture = content.Load<Texture2D>("SantaDash/Objects/snowman01");
			SnowmanTexture2 = content.Load<Texture2D>("SantaDash/Objects/snowman02");
			SnowballsTexture = content.Load<Texture2D>("SantaDash/Objects/snowballs");
			LampTexture = content.Load<Texture2D>("SantaDash/Objects/lamp");
			BushTexture = content.Load<Texture2D>("SantaDash/Objects/bush");
			SignTexture = content.Load<Texture2D>("SantaDash/Objects/xmas sign");
			FenceTexture = content.Load<Texture2D>("SantaDash/Objects/fence");
			PresentsTexture = content.Load<Texture2D>("SantaDash/Objects/present");

			gamefont = content.Load<SpriteFont>("SantaDash/Fonts/maingame");
			smallfont = content.Load<SpriteFont>("SantaDash/Fonts/smalltext");
			// The level width is taken from the ground texture.
			this.MapMaxWidth = FrontLayerTexture.Width;
		}

		private void LoadObjects()
		{
			// Seeds the level with the first two houses; NextHouseToGenerate tells later object
			// creation which house comes next.
			this.CreateHouseOne(-500);
			this.CreateHouseTwo(1700);
			this.NextHouseToGenerate = 2;
			for (int i = 0; i < player.Length; i++)
			{
				// Puts every Santa at x 0, 128 pixels above the top of a first-type house on the
				// ground line at 656.
				Player[i].Position = new Vector2(0f, (float)(656 - this.BuildingTextureOne.Height - 128));
			}
		}

		public override void DoVibrate(bool enabled)
		{
		}

		/// <summary>
		/// Starts a new race: copies the chosen controller slots back in, so players eliminated in
		/// the last race play again, then rebuilds players, level object lists, light timing,
		/// camera and the first two houses. InitialiseControllers runs after the new players exist
		/// because it sets their Active flag and lives; IncreaseLevel is called last with input
		/// enabled and automation off.
		/// </summary>
		public override void Reset()
		{
			Array.Copy(startingcontrollers, controllers, 4);
			this.weather = new SnowWeather(-800, 2048, 656);
			this.player = new SwingingSanta[4];
			player[0] = new SwingingSanta(PlayerIndex.One);
			player[1] = new SwingingSanta(PlayerIndex.Two);
			player[2] = new SwingingSanta(PlayerIndex.Three);
			player[3] = new SwingingSanta(PlayerIndex.Four);
			this.houses = new List<ObjectHouseOne>();
			this.chimneys = new List<ForegroundObject>();
			this.lights = new List<Vector3>();
			this.windows = new List<BaseWindows>();
			this.extraobjects = new List<ForegroundObject>();
			this.presents = new List<ObjectThrower>();
			this.throwpoints = new List<Vector4>();
			this.gameplaystate = 0;
			this.lightchangespeed = 2000;
			this.currentlightcolor = 0;
			this.nextlightchange = 0;
			this.updatetimems = 0;
			this.speedmod = 85;
			for (int i = 0; i < player.Length; i++)
			{
				// Reset places players 120 pixels above the house top, while LoadObjects uses 128.
				Player[i].Position = new Vector2(0f, (float)(656 - this.BuildingTextureOne.Height - 120));
				player[i].Mistakes = 0;
				player[i].InARow = 0;
			}
			this.camerax = 0f;
		    this.currenthouseindex = 0;
            this.nexthouseindex = 0;
			this.CreateHouseOne(-500);
			this.CreateHouseTwo(1700);
			this.NextHouseToGenerate = 2;
			for (int i = 0; i < player.Length; i++)
			{
				// Sets the first move zone of each player to state 2 at the start of the race.
				player[i].MoveZones[0].SetState = 2;
			}
			this.gameplaystate = 0;
			this.camerax = -640f;
			this.roundnumber = 0;
			this.dpadenabled = false;
			buttonselectcount = 4;
			this.buttonselectcount = 4;
			this.InitialiseControllers();
			resumeandcontinue = true;
			automatemotion = false;
			this.IncreaseLevel();
		}

		public override void SwitchOffVibrate()
		{
		}

		/// <summary>
		/// True when the button is down on any gamepad whose slot is set in controllers; the
		/// playerindex argument is not read, so any playing controller can pause, resume or choose
		/// in menus.
		/// </summary>
		public override bool CheckAllInputs(Buttons button, int playerindex)
		{
			if (controllers[0])
			{
				GamePadState gamepad = GamePad.GetState(PlayerIndex.One);
				if (gamepad.IsButtonDown(button))
				{
					return true;
				}
			}
			if (controllers[1])
			{
				GamePadState gamepad = GamePad.GetState(PlayerIndex.Two);
				if (gamepad.IsButtonDown(button))
				{
					return true;
				}
			}
			if (controllers[2])
			{
				GamePadState gamepad = GamePad.GetState(PlayerIndex.Three);
				if (gamepad.IsButtonDown(button))
				{
					return true;
				}
			}
			if (controllers[3])
			{
				GamePadState gamepad = GamePad.GetState(PlayerIndex.Four);
				if (gamepad.IsButtonDown(button))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Starts a player's move to its next point without any button press, but only for an
		/// active, living, idle player whose next point still belongs to the current house.
		/// </summary>
		private void AutomateMovement(int playerindex)
		{
			if (player[playerindex].Active)
			{
				if (player[playerindex].Lives > 0)
				{
				    if ((player[playerindex].MovePoints.Count() > 0) && (player[playerindex].Moving == 0))
					{
						if (player[playerindex].MovePoints[0].Z == currenthouseindex)
						{
							Vector2 moveby = player[playerindex].MoveBy;
							moveby.X = player[playerindex].MovePoints[0].X - player[playerindex].Position.X;
							moveby.Y = player[playerindex].MovePoints[0].Y - player[playerindex].Position.Y;
							player[playerindex].MovePoints.RemoveAt(0);
							player[playerindex].MoveBy = moveby;
							player[playerindex].Moving = 1;
						}
					}
				}
			}
		}

		/// <summary>
		/// One step of the round-end walk: each active player not caught by a move zone is pushed
		/// towards its next point and advanced. When every active player's next point lies past the
		/// current house, the new round starts, with input back on, the level raised and the house
		/// index moved on. With no active players the two counts are both zero and the round ends
		/// at once.
		/// </summary>
		private void Automate()
		{
			int count = 0;
			int atindex = 0;
			for (int i = 0; i < player.Length; i++)
			{
				if (player[i].Active)
				{
					count++;
					if (player[i].MovePoints[0].Z != currenthouseindex)
					{
						atindex++;
					}
					if (!GetMoveZone(i))
					{
						AutomateMovement(i);
						MovePlayers(null, i);
					}
					player[i].DoUpdate(30);
				}
			}
			if (atindex == count)
			{
				resumeandcontinue = true;
				automatemotion = false;
				IncreaseLevel();
				this.currenthouseindex++;
			}
		}

		/// <summary>
		/// Time is gathered in updatetimems and spent in 30 ms steps, e.g. a 70 ms frame runs two
		/// steps and carries 10 ms over. State 0 is the race, state 1 lets fallen players drop
		/// until they reach the ground, and state 2 is game over. Returns false only when the
		/// game-over menu leaves, after changing to music track 0 and setting displaymenuindex to
		/// 0.
		/// </summary>
		public override bool Update(int timems, ref int displaymenuindex, SoundManager soundfx, ContentManager content)
		{
			updatetimems += timems;
			switch (gameplaystate)
			{
					case 0:
						while (updatetimems > 30)
						{
							if (automatemotion)
							{
								Automate();
							}
						    else
						    {
						        for (int i = 0; i < player.Length; i++)
						        {
						            if (player[i].Active)
						            {
						                if (player[i].Lives > 0)
						                {
						                    // A player caught by a move zone this step skips input
						                    // and movement; the zone has already set its state.
						                    if (!GetMoveZone(i))
						                    {
						                        CheckInputs(soundfx, i);
						                        MovePlayers(soundfx, i);
						                        DoVibrate(true);
						                    }
						                }
						                else
						                {
						                    // A player with no lives left keeps falling each step.
						                    this.SantaFall(timems, i);
						                }
						                // Called for each active player, so a round can end
						                // partway through a step.
						                this.CheckForRoundComplete();
						                this.player[i].DoUpdate(30);
						            }
						        }
						    }
						    // Camera, presents, lights, snow and windows advance once per step
						    // whatever the state of the players.
						    this.CalculateCamera();
							this.UpdatePresentThrower();
							this.CheckLights(30);
							this.weather.DoSnow(-200, 3000, 0, 656);
							this.UpdateWindows(30);
							updatetimems -= 30;
						}
						break;
					case 1:
						while (updatetimems > 30)
						{
							for (int i = 0; i < player.Length; i++)
							{
								player[i].DoUpdate(30);
								SantaFall(30, i);
							}
							// Only players out of lives must be resting at y 624, the ground
							// height SantaFall clamps to, before game over; living players never
							// block it.
							bool allcrashed = true;
							for (int i = 0; i < player.Length; i++)
							{
								if ((player[i].Lives == 0) && (player[i].Position.Y != 624))
								{
									allcrashed = false;
								}
							}
							if (allcrashed)
							{
								this.gameplaystate = 2;
							}
							this.CheckLights(30);
							this.weather.DoSnow(-200, 2048, 0, 656);
							updatetimems -= 30;
						}
						break;
					case 2:
						this.SwitchOffVibrate();
						while (updatetimems > 30)
						{
							for (int i = 0; i < player.Length; i++)
							{
								player[i].DoUpdate(30);
							}
							this.CheckLights(30);
							this.weather.DoSnow(-200, 2048, 0, 656);
							updatetimems -= 30;
						}
						if (CheckGameOverMenuInput(timems))
						{
							this.ChangeMusicTrack(soundfx, 0, content);
							displaymenuindex = 0;
							this.SwitchOffVibrate();
							return false;
						}
						break;
			}
			return true;
		}

		/// <summary>
		/// Waits for keydelay to run out first and returns false while it does. After that A or G
		/// restarts the race through Reset and returns false, and B or R returns true so Update
		/// leaves to the menu.
		/// </summary>
		protected override bool CheckGameOverMenuInput(int timems)
		{
			if (keydelay > 0)
			{
				keydelay -= timems;
				if (keydelay < 0)
				{
					keydelay = 0;
				}
				return false;
			}
			KeyboardState keystate = Keyboard.GetState();
			for (int i = 0; i < player.Length; i++)
			{
				if (CheckAllInputs(Buttons.A, i) || keystate.IsKeyDown(Keys.G))
				{
					this.Reset();
					return false;
				}
				if (CheckAllInputs(Buttons.B, i) || keystate.IsKeyDown(Keys.R))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Tests the player's position against each of its move zones in order and acts on the
		/// first zone that fires, returning true so the caller skips input and movement that step.
		/// Check can adjust the x and y it is given, and the adjusted point becomes the position
		/// for crash, jump, fall and resumed climbs. A fall removes its zone and sets
		/// nextlightchange to -1 so CheckLights(0) brings the next button event straight away.
		/// </summary>
		public override bool GetMoveZone(int playerindex)
		{
			float x = player[playerindex].PosX;
			float y = player[playerindex].PosY;
			for (int i = 0; i < player[playerindex].MoveZones.Count(); i++)
			{
				switch (player[playerindex].MoveZones[i].Check(ref x, ref y))
				{
						case 0: // false
							break;
						case 1: // Crash
							player[playerindex].Moving = 5;
							player[playerindex].MoveBy = new Vector2(0f, 0f);
							player[playerindex].Position = new Vector2(x, y);
							return true;
						case 2: // climb
							// While a round-end walk is unfinished a climb is held in state 6
							// without moving the player; otherwise it is state 2 at the zone's
							// point.
							if (!resumeandcontinue)
							{
								player[playerindex].Moving = 6;
							}
						    else
						    {
						        player[playerindex].Moving = 2;
						        player[playerindex].Position = new Vector2(x, y);
						    }
						    return true;
						case 3: // jump from
							player[playerindex].Moving = 3;
							player[playerindex].Position = new Vector2(x, y);
							return true;
						case 4: // fall
							player[playerindex].Moving = 1;
							player[playerindex].Position = new Vector2(x, y);
							player[playerindex].MoveZones.RemoveAt(i);
							this.nextlightchange = -1;
							this.CheckLights(0);
							return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Each call drops the player 10 pixels and turns it 10 degrees, capped at 180 degrees and
		/// the ground height 624; timems is not read, so the fall speed is per call.
		/// </summary>
		protected override void SantaFall(int timems, int playerindex)
		{
			player[playerindex].Position = new Vector2(player[playerindex].Position.X, player[playerindex].Position.Y + 10f);
			player[playerindex].Moving = 4;
			player[playerindex].Angle += 10;
			if (player[playerindex].Angle > 180)
			{
				player[playerindex].Angle = 180;
			}
			if (player[playerindex].Position.Y > 624)
			{
				player[playerindex].Position = new Vector2(player[playerindex].Position.X, 624f);
			}
		}

		/// <summary>
		/// Sets each active player's transparency from its lives, with a blink: three lives stay
		/// fully visible, two switch between 0.35 and 0.6, one between 0.1 and 0.25. Any active
		/// player with Moving above 1 marks the race as running, which stops the loop and holds
		/// back new button events. Otherwise nextlightchange counts down and, once below zero,
		/// every player's LightUsed clears, the next colour and button event are queued and
		/// lightchangespeed is added back.
		/// </summary>
		protected override void CheckLights(int timems)
		{
			bool running = false;
			for (int index = 0; index < player.Length; index++)
			{
				if (player[index].Active)
				{
					if (player[index].Moving > 1)
					{
						running = true;
						break;
					}
					// The clock gains timems for each active player handled, so with two active
					// players a 30 ms step adds 60.
					blinktimer += timems;
					if (blinktimer > 4000)
					{
						blinktimer -= 4000;
					}
					if (blinktimer > 2000)
					{
						switch (player[index].Lives)
						{
								case 1:
									player[index].Alpha = 0.1f;
									break;
								case 2:
									player[index].Alpha = 0.35f;
									break;
								case 3:
									player[index].Alpha = 1f;
									break;
						}
					}
				    else
				    {
				        switch (player[index].Lives)
				        {
				            case 1:
				                player[index].Alpha = 0.25f;
				                break;
				            case 2:
				                player[index].Alpha = 0.6f;
				                break;
				            case 3:
				                player[index].Alpha = 1f;
				                break;
				        }
				    }
				}
			}
			if (!automatemotion && !running)
			{
				nextlightchange -= timems;
				if (nextlightchange < 0)
				{
					for (int index = 0; index < player.Length; index++)
					{
						player[index].LightUsed = false;
					}
					currentlightcolor = GetNextButtonColor();
					buttonevents.AddButtonEvent(this.GetNextButton(currentlightcolor), (byte)dpaddirection);
					nextlightchange += lightchangespeed;
				}
			}
			buttonevents.Update(timems);
			// Walks backwards so RemoveAt does not shift an unvisited light, and drops lights
			// whose middle is left of the camera.
			for (int i = lights.Count - 1; i > -1; i--)
			{
				if (lights[i].X + this.lighttexture.Width / 2 < camerax)
				{
					lights.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Centres the screen on the midpoint between the leading and trailing living active
		/// players, e.g. players at x 1000 and 2000 give midpoint 1500 and camerax 860. With no
		/// living active players the starting values give a midpoint of 50000000.
		/// </summary>
		private void CalculateCamera()
		{
			int firsturtle = 0;
			int lasturtle = 99999999;
			for (int i = 0; i < player.Length; i++)
			{
			    if (player[i].Active)
			    {
			        if (player[i].Lives > 0)
			        {
			            if ((int)player[i].Position.X > firsturtle)
			            {
			                firsturtle = (int)player[i].Position.X;
			            }
			            if ((int)player[i].Position.X < lasturtle)
			            {
			                lasturtle = (int)player[i].Position.X;
			            }
			        }
			    }
			}
			int cameramidpoint = lasturtle + (firsturtle - lasturtle) / 2;
			// MoveCamera receives the change from the old camera position before camerax is
			// overwritten.
			this.MoveCamera(cameramidpoint - 640 - camerax);
			camerax = cameramidpoint - 640;
		}

		/// <summary>
		/// Spends a player's remaining MoveBy a little each step, at most 5 pixels in x and 1 in y,
		/// e.g. an offset of (12, -3) moves 5, 5 and then 2 in x over three steps. Moving returns
		/// to 0 on the step x finishes, even if some y is still left, and negative x never moves.
		/// The camera then follows the player forward by at most 5 pixels a step, never back, and
		/// CreateObjects runs.
		/// </summary>
		protected override void MovePlayers(SoundManager soundfx, int playerindex)
		{
			Vector2 position = player[playerindex].Position;
			Vector2 moveby = player[playerindex].MoveBy;
			if (moveby.X > 5f)
			{
				position.X = position.X + 5f;
				moveby.X = moveby.X - 5f;
			}
			else if (moveby.X > 0f)
			{
				position.X = position.X + moveby.X;
				moveby.X = 0f;
				player[playerindex].Moving = 0;
			}
			else
			{
				player[playerindex].Moving = 0;
			}
			if (moveby.Y > 1f)
			{
				position.Y = position.Y + 1f;
				moveby.Y = moveby.Y - 1f;
			}
			else if (moveby.Y > 0f)
			{
				position.Y = position.Y + moveby.Y;
				moveby.Y = 0f;
			}
			// Upward moves are checked after downward ones; only one of the two can apply because
			// moveby.Y has one sign.
			if (moveby.Y < -1f)
			{
				position.Y = position.Y - 1f;
				moveby.Y = moveby.Y + 1f;
			}
			else if (moveby.Y < 0f)
			{
				position.Y = position.Y + moveby.Y;
				moveby.Y = 0f;
			}
			player[playerindex].MoveBy = moveby;
			player[playerindex].Position = position;
			float pos = player[playerindex].Position.X - 640f;
			if (this.camerax < pos)
			{
				pos -= this.camerax;
				if (pos > 5f)
				{
					this.camerax += 5f;
					this.MoveCamera(5f);
				}
				else
				{
					this.camerax += pos;
					this.MoveCamera(pos);
				}
			}
			this.CreateObjects();
		}

		/// <summary>
		/// A light is lit when its Z equals the current colour or is four below it, e.g. Z 1 is lit
		/// for colours 1 and 5; the colour picks the sprite column, with 0 and 4, 1 and 5, 2 and 6
		/// sharing columns 128, 256 and 384. Unlit lights use column 512 at a third of 128, which
		/// is 42 pixels in integer division, the same size as lit ones.
		/// </summary>
		protected override void DrawLights(SpriteBatch spritebatch)
		{
			for (int j = 0; j < lights.Count; j++)
			{
				if (lights[j].Z == this.currentlightcolor | lights[j].Z + 4f == this.currentlightcolor)
				{
					Rectangle destrec = new Rectangle((int)(lights[j].X - camerax), (int)lights[j].Y, 42, 42);
					Rectangle source;
					switch (currentlightcolor)
					{
							case 0:
								source = new Rectangle(128, 0, 128, 128);
								break;
							case 1:
								source = new Rectangle(256, 0, 128, 128);
								break;
							case 2:
								source = new Rectangle(384, 0, 128, 128);
								break;
							case 4:
								source = new Rectangle(128, 0, 128, 128);
								break;
							case 5:
								source = new Rectangle(256, 0, 128, 128);
								break;
							case 6:
								source = new Rectangle(384, 0, 128, 128);
								break;
							default:
								source = new Rectangle(0, 0, 128, 128);
								break;
					}
					spritebatch.Draw(this.lighttexture, destrec, source, Color.White);
				}
				else
				{
					Rectangle source = new Rectangle(512, 0, 128, 128);
					Rectangle destrec = new Rectangle((int)(lights[j].X - camerax), (int)lights[j].Y, source.Width / 3, source.Height / 3);
					spritebatch.Draw(this.lighttexture, destrec, source, Color.White);
				}
			}
		}

		public override void DrawGameOver(SpriteBatch spritebatch)
		{
			Rectangle source = new Rectangle(0, 0, gameovertexture.Width, gameovertexture.Height);
			// The picture is centred on the point (640, 360).
			Rectangle dest = new Rectangle(640 - gameovertexture.Width / 2, 360 - gameovertexture.Height / 2, gameovertexture.Width, gameovertexture.Height);
			spritebatch.Draw(gameovertexture, dest, source, Color.White);
			int properdist = 0;
			for (int i = 0; i < player.Length; i++)
			{
			    if (player[i].Position.X / 100 > properdist)
			    {
			        properdist = (int)(player[i].Position.X / 100);
			    }
			}
			string winningplayer = string.Empty;
			// The name shown is that of the first player, in index order, with lives left; if
			// there is none, an empty string is drawn.
			for (int i = 0; i < player.Length; i++)
			{
				if (player[i].Lives > 0)
				{
					winningplayer = gamerservicesmanager.PlayerNames[i];
					break;
				}
			}
			Vector2 length = this.gamefont.MeasureString(winningplayer);
			spritebatch.DrawString(gamefont, winningplayer, new Vector2(640f - length.X / 2f, 300f), Color.Yellow);
		}

		/// <summary>
		/// Records the first player with lives left together with its distance, x divided by 100,
		/// e.g. x 2350 saves 23, on the race score stack and writes the save files; with no such
		/// player an empty name and 0 are saved.
		/// </summary>
		protected override void SaveGame()
		{
			string foundname = string.Empty;
			int startpoint = 0;
			for (int i = 0; i < player.Length; i++)
			{
				if (player[i].Lives > 0)
				{
					foundname = gamerservicesmanager.PlayerNames[i];
					startpoint = (int)player[i].Position.X / 100;
					break;
				}
			}
			SaveManager.MultiplayerRaceSaves.AddToTopOfStack(foundname, startpoint);
			SaveManager.SaveFiles();
		}

		protected override void DrawSanta(SpriteBatch spritebatch)
		{
			for (int index = 0; index < player.Length; index++)
			{
			    if (player[index].Active)
			    {
			        Rectangle source = player[index].GetSourceRect();
			        // cameraadjust is the player's offset from the camera less 640, so destination
			        // x 669 + cameraadjust keeps each Santa at its place on screen as the camera
			        // moves.
			        int cameraadjust = (int)(player[index].Position.X - camerax) - 640;
			        Rectangle destrec = new Rectangle(669 + cameraadjust, (int)player[index].Position.Y + 64, source.Width, source.Height);
			        // Moving 0 and 1 draw the hanging texture, 3 and 5 the jumping-on texture, 4
			        // the falling texture, and every other state the walking texture; each is
			        // rotated by Angle around (64, 64).
			        switch (player[index].Moving)
			        {
			            case 0:
			                spritebatch.Draw(santahangingtexture[index], destrec, source, Color.White * player[index].Alpha, (float)MathHelper.ToRadians(player[index].Angle), new Vector2(64f, 64f), SpriteEffects.None, 0f);
			                break;
			            case 1:
			                spritebatch.Draw(santahangingtexture[index], destrec, source, Color.White * player[index].Alpha, (float)MathHelper.ToRadians(player[index].Angle), new Vector2(64f, 64f), SpriteEffects.None, 0f);
			                break;
			            case 3:
			                spritebatch.Draw(santajumpingontexture[index], destrec, source, Color.White * player[index].Alpha, (float)MathHelper.ToRadians(player[index].Angle), new Vector2(64f, 64f), SpriteEffects.None, 0f);
			                break;
			            case 4:
			                spritebatch.Draw(santafallingtexture[index], destrec, source, Color.White * player[index].Alpha, (float)MathHelper.ToRadians(player[index].Angle), new Vector2(64f, 64f), SpriteEffects.None, 0f);
			                break;
			            case 5:
			                spritebatch.Draw(santajumpingontexture[index], destrec, source, Color.White * player[index].Alpha, (float)MathHelper.ToRadians(player[index].Angle), new Vector2(64f, 64f), SpriteEffects.None, 0f);
			                break;
			            default:
			                spritebatch.Draw(santatexture[index], destrec, source, Color.White * player[index].Alpha, (float)MathHelper.ToRadians(player[index].Angle), new Vector2(64f, 64f), SpriteEffects.None, 0f);
			                break;
			        }
			        // Above each player a small icon shows the last judged press: one sprite when
			        // the streak is zero after a used light, another when the streak is running,
			        // and a yellow "?" when the current light is not yet answered. Rows move down
			        // 15 pixels per player index so the four never overlap.
			        if (player[index].LightUsed)
			        {
			            if (player[index].InARow == 0)
			            {
			                source = new Rectangle(768, 0, 128, 128);
			                destrec = new Rectangle(destrec.X - 40, destrec.Y - 125 + index * 15, 16, 16);
			                spritebatch.Draw(this.buttontexture, destrec, source, Color.White);
			            }
			            else
			            {
			                source = new Rectangle(768, 128, 128, 128);
			                destrec = new Rectangle(destrec.X - 40, destrec.Y - 125 + index * 15, 16, 16);
			                spritebatch.Draw(this.buttontexture, destrec, source, Color.White);
			            }
			        }
			        else
			        {
			            destrec = new Rectangle(destrec.X - 32, destrec.Y - 125 + index * 15, 16, 16);
			            spritebatch.DrawString(smallfont, "?", new Vector2((float)destrec.X, (float)destrec.Y), Color.Yellow);
			        }
			        // Name colours per slot are red, light blue, yellow and green, the same as the
			        // round messages in Draw.
			        switch (index)
			        {
			            case 0:
			                spritebatch.DrawString(smallfont, gamerservicesmanager.PlayerNames[index], new Vector2((float)(destrec.X + 20), (float)destrec.Y), Color.Red);
			                break;
			            case 1:
			                spritebatch.DrawString(smallfont, gamerservicesmanager.PlayerNames[index], new Vector2((float)(destrec.X + 20), (float)destrec.Y), Color.LightBlue);
			                break;
			            case 2:
			                // Yellow
			                spritebatch.DrawString(smallfont, gamerservicesmanager.PlayerNames[index], new Vector2((float)(destrec.X + 20), (float)destrec.Y), Color.Yellow);
			                break;
			            case 3:
			                // Green
			                spritebatch.DrawString(smallfont, gamerservicesmanager.PlayerNames[index], new Vector2((float)(destrec.X + 20), (float)destrec.Y), Color.Green);
			                break;
			        }
			    }
			}
		}

		/// <summary>
		/// Hides the bar during automated motion; when player 0 is not playing, the Moving value of
		/// the highest-numbered active player is copied into player 0 before the base bar is drawn.
		/// </summary>
		public override void DrawScrollerBar(SpriteBatch spritebatch)
		{
            if (this.automatemotion) return;
			if (!player[0].Active)
			{
				for (int i = 1; i < player.Length; i++ )
				{
					if (player[i].Active) player[0].Moving = player[i].Moving;
				}
			}
			base.DrawScrollerBar(spritebatch);
		}

		public override void Draw(SpriteBatch spritebatch)
		{
			base.Draw(spritebatch);
			int y = 0;
			// Round messages appear only during the race state, while player 0 has Moving above 1
			// or the round-end walk is running.
			if (this.gameplaystate > 0) return;
			if (player[0].Moving > 1 || automatemotion)
			{
				for (int i = 0; i < player.Length; i++)
				{
					if (roundtext[i] != string.Empty)
					{
						Color colored;
						switch (i)
						{
								case 0:
									colored = Color.Red;
									break;
								case 1:
									colored = Color.LightBlue;
									break;
								case 2:
									colored = Color.Yellow;
									break;
								default:
									colored = Color.Green;
									break;
						}
						Vector2 size = this.smallfont.MeasureString(roundtext[i]);
						spritebatch.DrawString(smallfont, roundtext[i], new Vector2(640f - size.X / 2f, 400 + y), colored);
						// Each message shown pushes the next one 30 pixels down from y 400, so
						// empty slots leave no gap.
						y += 30;
					}
				}
			}
		}
	}
}
