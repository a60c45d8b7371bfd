using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Torrinix
{
	/// <summary>
	/// An individual item to show on the information panel
	/// </summary>
	public class InfoItem
	{
		public string Text;
		public bool ImageEnabled;
		public Rectangle TextureSourceRect;
		public Rectangle TextureDestinationRect;
		public Rectangle DisplayLocation;

		/// <summary>
		/// Create an empty item to place into the list
		/// </summary>
		public InfoItem()
		{
			ImageEnabled = false;
			Text = "";
			DisplayLocation = new Rectangle(0, 0, 0, 0);
		}


		/// <summary>
		/// An item with just text
		/// </summary>
		public InfoItem(string DisplayText, Rectangle DestinationRect)
		{
			Text = DisplayText;
			DisplayLocation = DestinationRect;
			ImageEnabled = false;
		}

		/// <summary>
		/// An item with an image
		/// </summary>
		public InfoItem(Rectangle DestinationRect, Rectangle SourceRect, Rectangle DestRect)
		{
			TextureSourceRect = SourceRect;
			// The first argument sets both the image destination and the display location;
			// DestRect is never read.
			TextureDestinationRect = DestinationRect;
			DisplayLocation = DestinationRect;
			Text = "";
			ImageEnabled = true;
		}
	}

	/// <summary>
	/// Holds information in a queue to be displayed on screen 
	/// </summary>
	public class clsInfoManager
	{
		public bool Visible;
		/// <summary>
		/// Mirrors Items.Count after every add and remove, so callers can read the queue length
		/// without touching the list.
		/// </summary>
		public int Available;

		List<InfoItem> Items;	// Holds the items..
		int ItemTimeout;		// Display timeout

		Texture2D InfoTexture;	// Texture for used as a background on the panel

		public clsInfoManager()
		{
			
			Items = new List<InfoItem>();
			Visible = false;
			Available = 0;

		}

		/// <summary>
		/// Setup an infomation item
		/// </summary>
		/// <param name="texturename">
		/// Name of the texture file to use for the info items background
		/// </param>
		public clsInfoManager(string texturename, ContentManager content)
		{
			InfoTexture = content.Load<Texture2D>(texturename);
			Items = new List<InfoItem>();
			Visible = false;
			Available = 0;
		}

		/// <summary>
		/// Add a new item to display
		/// </summary>
		/// <param name="newItem">
		/// Which item to add
		/// </param>
		public void AddItem(InfoItem newItem)
		{
			Items.Add(newItem);
			Available = Items.Count();
		}

		/// <summary>
		/// Draw this to the screen
		/// </summary>
		public void Draw(SpriteBatch spriteBatch)
		{
			if (!Visible)
			{
				return;
			}

			// Only the head of the queue is drawn. Visible is true only while Items is non-empty,
			// so Items[0] exists whenever this line runs.
			if (Items[0].ImageEnabled)
			{
				spriteBatch.Draw(InfoTexture, Items[0].TextureDestinationRect, Items[0].TextureSourceRect, Color.White);
			}
			else
			{
				// With no image, a strip of the shared colour texture is stretched over
				// DisplayLocation as a plain backing panel.
				spriteBatch.Draw(Global.TextureManager.Extra_Colors, Items[0].DisplayLocation, new Rectangle(0, 15, 32, 5), Color.White);
			}

			if (Items[0].Text.Length > 0)
			{
				// The text is indented 10 px and starts at the vertical midpoint of the panel.
				Global.GameFont.DrawText(new Vector2(Items[0].DisplayLocation.Left + 10, Items[0].DisplayLocation.Top + (Items[0].DisplayLocation.Height / 2) ), spriteBatch, Items[0].Text, 12, Color.Yellow);
			}

		}

		/// <summary>
		/// Update the info item
		/// </summary>
		/// <param name="TimeMS">
		/// How much time has passed since the last frame
		/// </param>
		public void Update(int TimeMS)
		{
			// While this has an item than needs displaying, update
			if (ItemTimeout > 0)
			{
				ItemTimeout -= TimeMS;
				// Each item stays on screen for 10 seconds, then the oldest is removed and the
				// next one, if any, starts a fresh 10-second timeout.
				if (ItemTimeout < 1)
				{
					Items.RemoveAt(0);	// Remove oldest item from the queue
					Available = Items.Count();
					if (Items.Count() > 0)
					{
						ItemTimeout = 10000;
						Visible = true;
					}
					else
					{
						Visible = false;
					}
				}

			}
			else
			{
				// Idle state: a newly added item is picked up on the next update.
				if (Items.Count() > 0)
				{
					ItemTimeout = 10000;
					Visible = true;
				}
				else
				{
					Visible = false;
				}
			}

			
		}

	}
}
