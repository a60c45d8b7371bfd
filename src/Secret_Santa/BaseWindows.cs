/*
 * Plays a frame-strip animation from one texture split into equal-width frames, advancing a step
 * each time a millisecond countdown drops below zero. Without fading it loops forward through all
 * frames; with fading it runs a four-state cycle: wait, step up to the last frame, wait, step back
 * down to frame 0, and repeat. The constructor chosen picks the mode and starting state, and
 * Update must be fed elapsed milliseconds to drive it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Secret_Santa
{
	/// <summary>
	/// This is a base window, which can be updated and given sprites.
	/// Animates only.
	/// Three constructors, the first two are the normal ones, the third is with fade
	/// in / out.
	/// </summary>
	public class BaseWindows
	{
		private Vector2 position;
		private Vector2 size;
		/// <summary>
		/// Milliseconds left until the next step; it can go negative by one Update's overshoot.
		/// </summary>
		private int animtimer;
		private int animframe;
		private int animsequence;
		private Texture2D textureref;
		private int drawlayer;
		private int maxframes;
		private bool fadeintoout;
		private int timetowaitfaded;
		/// <summary>
		/// Fade state 0 waits before fading in, 1 steps frames up, 2 holds at the last frame, 3
		/// steps frames down.
		/// </summary>
		private int fadestate;


		public BaseWindows()
		{
			animtimer = 0;
			animframe = 0;
			animsequence = 0;
			size = new Vector2(0.0f, 0.0f);
			position = new Vector2(0.0f, 0.0f);
			drawlayer = 1;
			maxframes = 0;
			fadeintoout = false;
			timetowaitfaded = 0;
			fadestate = 0;
		}

		public BaseWindows(Vector2 worldpos, Vector2 windowsize, Texture2D windowtexture, int maxframes, int animspeed, int startframe)
		{
			position = worldpos;
			size = windowsize;
			textureref = windowtexture;
			animframe = startframe;
			animtimer = animspeed;
			animsequence = 0;
			drawlayer = 1;
			this.maxframes = maxframes;
			fadeintoout = false;
			timetowaitfaded = 0;
			fadestate = 0;
		}

		public BaseWindows(Vector2 worldpos, Vector2 windowsize, Texture2D windowtexture, int maxframes, int animspeed, int startphase, int fadetime)
		{
			position = worldpos;
			size = windowsize;
			textureref = windowtexture;
			animtimer = animspeed;
			animsequence = 0;
			drawlayer = 1;
			this.maxframes = maxframes;
			fadeintoout = true;
			timetowaitfaded = fadetime;

			// Phases outside 0 to 3 leave animframe and fadestate at 0 with the timer at
			// animspeed, acting like phase 0 with a different first wait.
			switch (startphase)
			{
				case 0: //fade in start
					animframe = 0;
					fadestate = 0;
					animtimer = timetowaitfaded;
					break;
				case 1: //fade in end
					animframe = 0;
					fadestate = 1;
					animtimer = 200;
					break;
				case 2: //fade out start
					animframe = maxframes - 1;
					fadestate = 2;
					animtimer = timetowaitfaded;
					break;
				case 3: //fade out end
					animframe = maxframes - 1;
					fadestate = 3;
					animtimer = 200;
					break;
			}


		}


		public int AnimationFrameIndex
		{
			get { return animframe; }
			set { animframe = value; }
		}


		public int AnimationSequence
		{
			get { return animsequence; }
			set { animsequence = value; }
		}


		public Vector2 Position
		{
			get { return position; }
			set { position = value; }
		}


		public Vector2 Size
		{
			get { return size; }
			set { size = value; }
		}


		public Rectangle SourceRectangle
		{
			get
			{
				// Integer division, so maxframes must be above zero; a 256-pixel texture with 4
				// frames gives 64-pixel frames, and frame 2 starts at x 128.
				int width = Texture.Width / maxframes;

				return new Rectangle(animframe * width, 0, width, Texture.Height);
			}
		}


		public Texture2D Texture
		{
			get { return textureref; }
			set { textureref= value; }
		}


		public int DrawLayer
		{
			get { return drawlayer; }
			set { drawlayer = value; }
		}


		public virtual void Update(int timems)
		{
			if (!fadeintoout) //No fading
			{
				animtimer -= timems;

				if (animtimer < 0)
				{
					// Adding keeps the overshoot: timer 10 minus 16 ms is -6, then 194, so steps
					// stay evenly spaced; at most one frame advances per call.
					animtimer += 200;
					animframe++;

					if (animframe > maxframes - 1)
						animframe = 0;
				}
			}
			else //Fading
			{
				animtimer -= timems;

				if (animtimer < 0)
				{
					switch (fadestate)
					{
						case 0: //start of fade in / wait for x miliseconds
							fadestate = 1;
							animtimer += 200;
							break;
						case 1: //start of fade in / speedup
							animframe++;

							// With maxframes 4 the frames go 0, 1, 2, 3, and reaching 3 starts the
							// full-visibility wait instead of another 200 ms step.
							if (animframe == maxframes -1)
							{
								animframe = maxframes - 1;
								animtimer = timetowaitfaded;
								fadestate = 2;
								break;
							}
							animtimer += 200;

							break;
						case 2: //wait here when fully visible
							fadestate = 3;
							animtimer += 200;
							break;
						case 3: //Fade out transition
							animframe--;

							if (animframe == 0)
							{
								animframe = 0;
								fadestate = 0;
								animtimer = timetowaitfaded;
							}
							else
							{
								animtimer += 200;
							}
							break;
					}
				}
			}
		}
	}
}
