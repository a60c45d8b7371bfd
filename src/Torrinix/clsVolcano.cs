using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Torrinix
{
	/// <summary>
	/// Contains volcano info
	/// </summary>
	public class clsVolcano
	{
		public Vector2 Position;

		public bool Enabled;

		/// <summary>
		/// The original texture file - texture is 818 x 770 but the source is 409 x 385 so most of the Texture is blank
		/// </summary>
		public Vector2 SourceSize;
		public Vector2 DestinationSize;

		public int Erupting;
		public int FrameNum;
		int AnimTime;
		int NextEruption;

		public Vector2 BoulderSpawnZone;
		public int BoulderStartY;

		public int SpawningBoulders;
		public int SpawnTimeout;

		public clsVolcano()
		{
			// Drawn at twice the source size: 409x385 stretched to 818x770.
			SourceSize = new Vector2(409, 385);
			DestinationSize = new Vector2(818, 770);
			Position = new Vector2(0, 0);
			Enabled = false;

			BoulderSpawnZone.X = 425;
			BoulderSpawnZone.Y = 90;

			BoulderStartY = 310;

			SpawningBoulders = 0;
			SpawnTimeout = 0;
		}

		/// <summary>
		/// Setup the volcano in a position
		/// </summary>
		/// <param name="StartPosition"></param>
		public void Setup(Vector2 StartPosition)
		{
			Enabled = true;
			Position = StartPosition;
			AnimTime = 0;
			FrameNum = 0;
			Erupting = 0;
			// The first eruption comes 2 to 5 seconds after setup; later ones come 10 to 30
			// seconds apart.
			NextEruption = 2000 + Global.RandomSeed.Next(3000);
		}

		public void Animate(int TimeMS, AIManager AI)
		{
			AnimTime -= TimeMS;
			if (AnimTime < 0)
			{
				AnimTime = 300;
				FrameNum += 1;
				if (FrameNum > 4)
				{
					FrameNum = 0;
				}


			}

			if (Erupting == 0)
			{
				NextEruption -= TimeMS;
				if (NextEruption < 0)
				{
					Global.SoundManager.CreateSoundClip("volcano");
					Erupting = 1;
					SpawningBoulders = 1;
					// Boulders are granted only after this 3-second delay, not when the eruption
					// starts.
					SpawnTimeout = 3000;
				}
			}
			
			// Volcano is erupting..
			if (SpawningBoulders == 1)
			{
				SpawnTimeout -= TimeMS;
				if (SpawnTimeout < 0)
				{
					// When the timeout ends spawn 100
					AI.RemainingBoulders += 100;
					AI.RemainingBuildingBoulders += 3;
					SpawningBoulders = 0;
					SpawnTimeout = 0;
					NextEruption = 10000 + Global.RandomSeed.Next(20000);
					Erupting = 0;
				}
			}
		}


	}
}
