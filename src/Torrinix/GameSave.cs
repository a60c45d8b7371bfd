/*
 * Keeps a 20-entry high-score table and a settings record, and persists both as XML files in a
 * storage container on the device passed to SetDevice. LoadData reads each file, or writes the
 * current values when the file is missing, and copies the screen scale into Global.ScreenScale.
 * SaveNewScore updates the table, and SaveData sorts it highest first and rewrites both files.
 * Storage errors are caught and ignored, so whatever was loaded up to that point stays in memory.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;

namespace Torrinix
{
	public class GameSave
	{
		public struct GameSaveRecord
		{
			public String Date;
			public String Name;
			public int Score;
			public void SetEntry(String PlayerName, int PlayerScore)
			{
				Date = DateTime.Now.ToString();
				Name = PlayerName;
				Score = PlayerScore;
			}
		};



		/// <summary>
		/// Slots start with an empty name and score 0, which SaveNewScore treats as free.
		/// </summary>
		public GameSaveRecord[] Save = new GameSaveRecord[20];
		StorageDevice SDevice;

		public struct SetupFile
		{
			public float screenscale;
			public string currentversion;
			public void SetEntry(float screenscale, string programversion)
			{
				this.screenscale = screenscale;
				this.currentversion = programversion;
			}
		}

		public SetupFile Setup = new SetupFile();
		public bool SettingsDefault;

		public GameSave()
		{
			for (int Index = 0; Index < 20; Index++)
			{
				Save[Index] = new GameSaveRecord();
				Save[Index].SetEntry("", 0);
			}
			// These defaults are what LoadData writes out when no settings file exists yet.
			Setup.SetEntry(0.9f, "1.1");



		}


		/// <summary>
		/// A score of 0 marks an empty slot. A new score fills the first empty slot. If there is
		/// none, it replaces the lowest score when it is higher. SaveData then re-sorts the table.
		/// </summary>
		public void SaveNewScore(String PlayerName, int Score)
		{
			// SaveSlot ends on the first lowest score seen before any free slot; e.g. with no
			// zeros and a lowest score of 50, a new score of 80 replaces it and 40 is dropped.
			int SaveSlot = 0;

			for (int Index = 0; Index < 20; Index++)
			{
				if (Save[Index].Score == 0)
				{
					Save[Index].SetEntry(PlayerName, Score);
					SaveData();
					return;
				}
				else if (Save[SaveSlot].Score > Save[Index].Score)
				{
					SaveSlot = Index;
				}
			}
			// Only a strictly higher score replaces the lowest; an equal one is dropped.
			if (Save[SaveSlot].Score < Score)
			{
				Save[SaveSlot].SetEntry(PlayerName, Score);
			}
			SaveData();
		}

		/// <summary>
		/// Bubble sort, descending by score, repeating passes until one makes no swap; equal scores
		/// keep their order.
		/// </summary>
		private void SortSaves()
		{
			bool SwappedValues;
			GameSaveRecord Temp;

			do
			{
				SwappedValues = false;
				for (int Index = 0; Index < 19; Index++)
				{
					if (Save[Index].Score < Save[Index + 1].Score)
					{
						Temp = Save[Index + 1];
						Save[Index + 1] = Save[Index];
						Save[Index] = Temp;
						SwappedValues = true;
					}
				}
			}
			while (SwappedValues);
		}

		public void SetDevice(StorageDevice Device)
		{
			SDevice = Device;
		}

		/// <summary>
		/// LoadData
		/// </summary>
		public void LoadData()
		{
			// Without a device, or with a disconnected one, nothing is read or written.
			if (SDevice == null) { return; }
			if (SDevice.IsConnected)
			{
				try
				{
					//http://msdn.microsoft.com/en-us/library/bb200104.aspx Save Game Data
					IAsyncResult result = SDevice.BeginOpenContainer("StarbeamSaves", null, null);
					// Blocks until the container is open; it is closed when the block is left.
					result.AsyncWaitHandle.WaitOne();
					using StorageContainer StorageGame = SDevice.EndOpenContainer(result);

					System.IO.Stream StorageStream;
					XmlSerializer SXml;
					// SettingsDefault records whether the settings came from the file (false) or
					// from the constructor defaults just written (true).
					if (StorageGame.FileExists("settings.dat"))
					{
						StorageStream = StorageGame.OpenFile("settings.dat", FileMode.Open);
						SXml = new XmlSerializer(typeof(SetupFile));
						Setup = (SetupFile)SXml.Deserialize(StorageStream);
						StorageStream.Close();
						SettingsDefault = false;
						Global.ScreenScale = Setup.screenscale;
					}
					else
					{
						StorageStream = StorageGame.OpenFile("settings.dat", FileMode.Create);
						SXml = new XmlSerializer(typeof(SetupFile));
						SXml.Serialize(StorageStream, Setup);
						StorageStream.Close();
						SettingsDefault = true;
						Global.ScreenScale = Setup.screenscale;
					}

					if (StorageGame.FileExists("highscores.dat"))
					{
						StorageStream = StorageGame.OpenFile("highscores.dat", FileMode.Open);
						SXml = new XmlSerializer(typeof(GameSaveRecord[]));
						Save = (GameSaveRecord[])SXml.Deserialize(StorageStream);
						StorageStream.Close();
					}
					else
					{
						StorageStream = StorageGame.OpenFile("highscores.dat", FileMode.CreateNew);
						SXml = new XmlSerializer(typeof(GameSaveRecord[]));
						SXml.Serialize(StorageStream, Save);
						StorageStream.Close();
					}
				}
				catch
				{

				}
			}
		}
		/// <summary>
		/// SaveData
		/// </summary>
		public void SaveData()
		{
			// Sorting first keeps highscores.dat in highest-first order. Each file is deleted and
			// then recreated with CreateNew, so no old content survives beyond the new XML.
			SortSaves();
			try
			{
				//http://msdn.microsoft.com/en-us/library/bb200104.aspx Save Game Data
				IAsyncResult result = SDevice.BeginOpenContainer("StarbeamSaves", null, null);
				result.AsyncWaitHandle.WaitOne();
				using StorageContainer StorageGame = SDevice.EndOpenContainer(result);

				if (StorageGame.FileExists("highscores.dat"))
				{
					StorageGame.DeleteFile("highscores.dat");
				}
				System.IO.Stream StorageStream = StorageGame.OpenFile("highscores.dat", FileMode.CreateNew);
				XmlSerializer SXml = new XmlSerializer(typeof(GameSaveRecord[]));
				SXml.Serialize(StorageStream, Save);
				StorageStream.Close();

				if (StorageGame.FileExists("settings.dat"))
				{
					StorageGame.DeleteFile("settings.dat");
				}
				StorageStream = StorageGame.OpenFile("settings.dat", FileMode.CreateNew);
				SXml = new XmlSerializer(typeof(SetupFile));
				SXml.Serialize(StorageStream, Setup);
				StorageStream.Close();
			}
			catch
			{

			}
		}
	}




}
