using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;



namespace Secret_Santa.Code.Save
{
	/// <summary>
	/// Data structure for a save item
	/// </summary>
	public struct CoopSaveStruct
	{
		public string[] Names;
		public int Distance;
		public string Date;

		public CoopSaveStruct(string[] name, int distance)
		{
			Names = name;
			Distance = distance;
			Date = DateTime.Now.Date.ToShortDateString();
		}
	}



	/// <summary>
	/// Class used to containt the saves for all games
	/// </summary>
	public class CoopGameSave
	{
		/// <summary>
		/// Public fields and a parameterless constructor let XmlSerializer read and write this
		/// table.
		/// </summary>
		public CoopSaveStruct[] saveditems;

		public CoopGameSave ()
		{
			saveditems = new CoopSaveStruct[10];

			for (int i = 0; i < 10; i++)
			{
				saveditems[i] = new CoopSaveStruct();
				// Default entries have distance 0 and four empty name slots.
				saveditems[i].Names = new string[4];
			}
		}


		/// <summary>
		/// Inserts before the first entry with a smaller distance, so ties go after existing
		/// entries. Everything below moves down one place and the last entry drops off. A distance
		/// no larger than every entry, such as 0 on a fresh table, is not added.
		/// </summary>
		public void AddNewItem(string[] names, int distance)
		{
			//First off, find where this new save belongs in the order of things
			CoopSaveStruct temp = new CoopSaveStruct();
			int index = 0;

			for (int i = 0; i < 10; i++)
			{
				if (saveditems[i].Distance < distance)
				{
					temp = saveditems[i];
					saveditems[i] = new CoopSaveStruct(names, distance);
					break;
				}

				index++;
			}

			//With that index, we can push back all the remaining items
			for (int i = index + 1; i < 10; i++)
			{
				CoopSaveStruct temp2 = saveditems[i];
				saveditems[i] = temp;
				temp = temp2;
			}
		}


		/// <summary>
		/// Puts the entry first regardless of rank, pushing the others down and dropping the tenth.
		/// </summary>
		public void AddToTopOfStack(string[] names, int distance)
		{
			for (int i = 9; i > 0; i--)
				saveditems[i] = saveditems[i - 1];

			saveditems[0] = new CoopSaveStruct(names, distance);
		}
	}



	/// <summary>
	/// Data structure for a save item
	/// </summary>
	public struct TimeSaveStruct
	{
		public string Name;
		public int Distance;
		public string Date;

		public TimeSaveStruct(string name, int distance)
		{
			// The name must not be null, because it is trimmed.
			Name = name.Trim();
			Distance = distance;
			// The date is stored as text in the device's short date format.
			Date = DateTime.Now.Date.ToShortDateString();
		}
	}



	/// <summary>
	/// Class used to containt the saves for all games
	/// </summary>
	public class GameSave
	{
		public TimeSaveStruct[] saveditems;

		public GameSave()
		{
			saveditems = new TimeSaveStruct[20];

			for (int i = 0; i < 20; i++)
				saveditems[i] = new TimeSaveStruct();
		}


		/// <summary>
		/// Same ranked insert as the co-op table, but with 20 slots.
		/// </summary>
		public void AddNewItem(string name, int distance)
		{
			//First off, find where this new save belongs in the order of things
			TimeSaveStruct temp = new TimeSaveStruct();
			int index = 0;

			for (int i = 0; i < 20; i++)
			{
				if (saveditems[i].Distance < distance)
				{
					temp = saveditems[i];
					saveditems[i] = new TimeSaveStruct(name, distance);
					break;
				}

				index++;
			}

			//With that index, we can push back all the remaining items
			for (int i = index + 1; i < 20; i++)
			{
				TimeSaveStruct temp2 = saveditems[i];
				saveditems[i] = temp;
				temp = temp2;
			}
		}


		/// <summary>
		/// Puts the entry first regardless of rank and drops the twentieth.
		/// </summary>
		public void AddToTopOfStack(string name, int distance)
		{
			for (int i = 19; i > 0; i--)
				saveditems[i] = saveditems[i - 1];

			saveditems[0] = new TimeSaveStruct(name, distance);
		}
	}
}
