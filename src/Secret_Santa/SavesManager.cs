using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Xml.Serialization;


namespace Secret_Santa
{
	public class SavesManager
	{
		private StorageDevice device;
		private Secret_Santa.Code.Save.GameSave singleplayerscores;
		private Secret_Santa.Code.Save.GameSave multiplayerracescores;
		private Secret_Santa.Code.Save.GameSave singleplayerrushtimes;
		private Secret_Santa.Code.Save.CoopGameSave coopsavetimes;


		public Secret_Santa.Code.Save.GameSave SinglePlayerScores
		{
			get { return singleplayerscores; }
			set { singleplayerscores = value; }
		}


		public Secret_Santa.Code.Save.GameSave SinglePlayerRushSaves
		{
			get { return singleplayerrushtimes; }
			set { singleplayerrushtimes = value; }
		}


		public Secret_Santa.Code.Save.GameSave MultiplayerRaceSaves
		{
			get { return multiplayerracescores; }
			set { multiplayerracescores = value; }
		}


		public Secret_Santa.Code.Save.CoopGameSave CoopSaves
		{
			get { return coopsavetimes; }
			set { coopsavetimes = value; }
		}


		/// <summary>
		/// A null device is allowed. Loading and saving then do nothing, and empty tables are kept.
		/// </summary>
		public SavesManager(StorageDevice device)
		{
			this.device = device;

			//Make note of the save arrays in case we do not open them properly
			singleplayerrushtimes = new Secret_Santa.Code.Save.GameSave();
			singleplayerscores = new Secret_Santa.Code.Save.GameSave();
			multiplayerracescores = new Secret_Santa.Code.Save.GameSave();
			coopsavetimes = new Secret_Santa.Code.Save.CoopGameSave();
		}


		/// <summary>
		/// Each file loads in its own try block, so one unreadable file keeps that table's previous
		/// contents and does not stop the others.
		/// </summary>
		public void LoadFiles()
		{
			//Don't do anything if we do not have a storage device
			if (device == null)
				return;

			//First off, create the containers for our data
			singleplayerrushtimes = new Secret_Santa.Code.Save.GameSave();

			//Next, we open the container, keeping any errors out of the application
			StorageContainer container;

			try
			{
				// This blocks the calling thread until the storage container is open.
				IAsyncResult result = device.BeginOpenContainer("SantaDashII", null, null);
				result.AsyncWaitHandle.WaitOne();
				container = device.EndOpenContainer(result);
			}
			catch
			{
				return;
			}

			//Next, we open the stream to the save file
			//We want to check if it exists first
			try
			{
				// A missing file gives a fresh empty table.
				if (container.FileExists("singlesaves.dat"))
				{
					using Stream stream = container.OpenFile("singlesaves.dat", FileMode.Open);
					XmlSerializer serializer = new XmlSerializer(typeof(Secret_Santa.Code.Save.GameSave));
					singleplayerscores = (Secret_Santa.Code.Save.GameSave)serializer.Deserialize(stream);

					//If we end up with a null on our file, make a new one
					if (singleplayerscores == null)
						singleplayerscores = new Secret_Santa.Code.Save.GameSave();

					stream.Close();
				}
				else
					singleplayerscores = new Secret_Santa.Code.Save.GameSave();
			}
			catch
			{

			}

			//Next, we open the stream to the save file
			//We want to check if it exists first
			try
			{
				if (container.FileExists("rushsaves.dat"))
				{
					using Stream stream = container.OpenFile("rushsaves.dat", FileMode.Open);
					XmlSerializer serializer = new XmlSerializer(typeof(Secret_Santa.Code.Save.GameSave));
					singleplayerrushtimes = (Secret_Santa.Code.Save.GameSave)serializer.Deserialize(stream);

					//If we end up with a null on our file, make a new one
					if (singleplayerrushtimes == null)
						singleplayerrushtimes = new Secret_Santa.Code.Save.GameSave();

					stream.Close();
				}
				else
					SinglePlayerRushSaves = new Secret_Santa.Code.Save.GameSave();
			}
			catch
			{

			}

			//Next, we open the stream to the save file
			//We want to check if it exists first
			try
			{
				if (container.FileExists("multirace.dat"))
				{
					using Stream stream = container.OpenFile("multirace.dat", FileMode.Open);
					XmlSerializer serializer = new XmlSerializer(typeof(Secret_Santa.Code.Save.GameSave));
					multiplayerracescores = (Secret_Santa.Code.Save.GameSave)serializer.Deserialize(stream);

					//If we end up with a null on our file, make a new one
					if (multiplayerracescores == null)
						multiplayerracescores = new Secret_Santa.Code.Save.GameSave();

					stream.Close();
				}
				else
					multiplayerracescores = new Secret_Santa.Code.Save.GameSave();
			}
			catch
			{

			}


			//Next, we open the stream to the save file
			//We want to check if it exists first
			try
			{
				if (container.FileExists("coopsaves.dat"))
				{
					using Stream stream = container.OpenFile("coopsaves.dat", FileMode.Open);
					XmlSerializer serializer = new XmlSerializer(typeof(Secret_Santa.Code.Save.CoopGameSave));
					coopsavetimes = (Secret_Santa.Code.Save.CoopGameSave)serializer.Deserialize(stream);

					//If we end up with a null on our file, make a new one
					if (coopsavetimes == null)
						coopsavetimes = new Secret_Santa.Code.Save.CoopGameSave();

					stream.Close();
				}
				else
					coopsavetimes = new Secret_Santa.Code.Save.CoopGameSave();
			}
			catch
			{

			}

			container.Dispose();
		}


		/// <summary>
		/// Writes all four tables to the same container and file names that LoadFiles reads. Each
		/// write is separate, so one failure does not stop the rest.
		/// </summary>
		public void SaveFiles()
		{
			if (device == null)
				return;

			//We open the container
			StorageContainer container;

			try
			{
				IAsyncResult result = device.BeginOpenContainer("SantaDashII", null, null);
				result.AsyncWaitHandle.WaitOne();
				container = device.EndOpenContainer(result);
			}
			catch
			{
				return;
			}

			//Delete the last file we save
			try
			{
				// The old file is removed before writing, so a failure partway through can leave
				// that table without a saved file.
				if (container.FileExists("rushsaves.dat"))
					container.DeleteFile("rushsaves.dat");

				Stream stream = container.OpenFile("rushsaves.dat", FileMode.Create);
				XmlSerializer serializer = new XmlSerializer(typeof(Secret_Santa.Code.Save.GameSave));
				serializer.Serialize(stream, singleplayerrushtimes);
				stream.Close();
			}
			catch
			{

			}

			//Delete the last file we save
			try
			{
				if (container.FileExists("singlesaves.dat"))
					container.DeleteFile("singlesaves.dat");

				Stream stream = container.OpenFile("singlesaves.dat", FileMode.Create);
				XmlSerializer serializer = new XmlSerializer(typeof(Secret_Santa.Code.Save.GameSave));
				serializer.Serialize(stream, singleplayerscores);
				stream.Close();
			}
			catch
			{

			}

			//Delete the last file we save
			try
			{
				if (container.FileExists("multirace.dat"))
					container.DeleteFile("multirace.dat");

				Stream stream = container.OpenFile("multirace.dat", FileMode.Create);
				XmlSerializer serializer = new XmlSerializer(typeof(Secret_Santa.Code.Save.GameSave));
				serializer.Serialize(stream, multiplayerracescores);
				stream.Close();
			}
			catch
			{

			}

			//Delete the last file we save
			try
			{
				if (container.FileExists("coopsaves.dat"))
					container.DeleteFile("coopsaves.dat");

				Stream stream = container.OpenFile("coopsaves.dat", FileMode.Create);
				XmlSerializer serializer = new XmlSerializer(typeof(Secret_Santa.Code.Save.CoopGameSave));
				serializer.Serialize(stream, coopsavetimes);
				stream.Close();
			}
			catch
			{

			}

			container.Dispose();
		}
	}
}
