using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Torrinix
{
	/// <summary>
	/// Contains a building, with all info on the structure within
	///  **Visible Interface**
	///  -- Position: X, Y of the current building
	///  -- DamageFrame: What frame of the texture to draw
	///  -- Life: Current Health
	///  -- Texture: what texture to load from
	///  -- TextureSize.x: Width of the frame textrue to show
	///  -- TextureSize.y: Height of the frame texture to show
	///  -- AnimationFrame: What to show for the animation for the current building (if any)
	///  -- AnimMax: What is the max frames for the current building (if any)
	///  -- AnimTimer: Time left until the animation progress in ms
	///  -- AnimSpeed: Speed of the animtion
	///
	///  *** Notes on Building Life ***
	///  - 100%	: No Visible Damage
	///  - 50%	: Structure shows 25% damage (Body decal/smoke)
	///  - 25%	: Structure shows 50% damage (Body decal/smoke)
	///  - 15% 	: Structure shows 75% damage (Body decal/smoke)
	///  - 0%	: Structure shows 100% damage (Body decal/smoke) and explodes into rubble
	/// </summary>
	internal class Building
	{
		/// <summary>
		/// DamageFrame runs 0 to 4 and is set from Life by TakeDamage: 0 at 75 or more, 1 below 75,
		/// 2 below 50, 3 below 25, 4 at zero.
		/// </summary>
		public int DamageFrame;
		public Vector2 Position;
		public int Life;
		public Texture2D Texture;
		public Vector2 TextureSize;
		public Vector3 AttackHeight;
		public int AnimationFrame;
		public int AnimMax;
		public float AnimTimer;
		public float AnimSpeed;
		public Building(Vector2 StartPosition, Texture2D BuildingTexture, Vector2 TextureSizePerFrame, Vector3 BomberAttackHeight)
		{
			DamageFrame = 0;
			Position = StartPosition;
			Texture = BuildingTexture;
			TextureSize = TextureSizePerFrame;
			Life = 100;
			AttackHeight = BomberAttackHeight;
		}

		public Building()
		{
			Position = new Vector2(0, 0);
			DamageFrame = 0;
			// A Life of -1 marks an unused slot; the building-boulder targeting loop skips any
			// entry with Life below zero.
			Life = -1;
			AnimMax = 0;
			AnimSpeed = 0;
			AnimTimer = 0;
			AnimationFrame = 0;
		}

		/// <summary>
		/// Set up the animation for the building (if any)
		/// </summary>
		/// <param name="Maxframes">
		/// Maximum frames to show
		/// </param>
		/// <param name="AnimSpeedMS">
		/// Speed of the animation in ms
		/// </param>
		public void SetupAnimations(int Maxframes, int AnimSpeedMS)
		{
			// Starts on a random frame so that buildings sharing a texture do not animate in step.
			AnimationFrame = Global.RandomSeed.Next(Maxframes);
			// AnimMax is the last frame index, so Maxframes of 1 or less gives AnimMax 0 and
			// disables animation.
			AnimMax = Maxframes - 1;
			AnimSpeed = AnimSpeedMS;
			AnimTimer = AnimSpeedMS;
		}

		/// <summary>
		/// If the building is animated, animate it
		/// </summary>
		/// <param name="TimeMS">
		/// How many ms since the last frame
		/// </param>
		public void Animate(int TimeMS)
		{
			if (AnimMax > 0)
			{
				AnimTimer -= TimeMS;
				if (AnimTimer < 0)
				{
					// Adds the period instead of resetting it, so the time overshoot is kept. With
					// AnimSpeed 200 and 30 ms over, the next frame comes in 170 ms.
					AnimTimer += AnimSpeed;
					AnimationFrame++;
					if (AnimationFrame > AnimMax)
					{
						AnimationFrame = 0;
					}
				}
			}
			else
			{
				AnimationFrame = 0;
			}
		}

		#region Damage Building
		/// <summary>
		/// Causes the building to take a certain amount of damage
		/// </summary>
		/// <param name="Damage">
		/// Amount of damage to take
		/// </param>
		void TakeDamage(int Damage)
		{
			// Life is clamped to zero, so later hits never drive it negative and never make it
			// look like an unused slot.
			Life -= Damage;
			if (Life <= 0)
			{
				Life = 0;
				DamageFrame = 4;
			}
			else if (Life < 25)
			{
				DamageFrame = 3;
			}
			else if (Life < 50)
			{
				DamageFrame = 2;
			}
			else if (Life < 75)
			{
				DamageFrame = 1;
			}
			else
			{
				DamageFrame = 0;
			}
		}
		#endregion
	}
}
