/*
 * Shares a fixed pool of ten sound streams among many short sounds. LoadFile reads an asset once
 * into a cache under a key the caller chooses. PlaySound hands the cached bytes to a pool slot,
 * picked first by being idle and then by priority. Update must be called regularly so each stream
 * can notice a finished write and free its slot.
 */
using System.IO;
using System.Collections.Generic;

using Android.Media;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace AndroidAudio
{
	public class SoundEffectManager
	{
		SoundEffectStream [] streams;
		Dictionary <string, byte[]> cache;
		
		public SoundEffectManager ()
		{
			streams = new SoundEffectStream[10]; // Max 10 sound effects
			for (int i = 0; i < streams.Length; i++) 
			{
				streams [i] = new SoundEffectStream ();
			}
			cache = new Dictionary<string, byte[]> ();
		}
		~SoundEffectManager()
		{
			for (int i = 0; i < streams.Length; i++) 
			{
				streams[i] = null;
			}
			cache.Clear();
			cache = null;
		}
		public bool LoadFile (string idkey, string filename)
		{
			// A key that is already present returns false without opening the file, so the first
			// buffer loaded under a key is kept.
			if (cache.ContainsKey (idkey))
				return false;
			
			MemoryStream ms = new MemoryStream ();
			System.IO.Stream s = TitleContainer.OpenStream (filename);
			
			byte [] senddata = new byte [1024000];
			int q = 0;
			q = s.Read (senddata, 0, senddata.Length);
			while (q > 0) 
			{
				ms.Write (senddata, 0, q);
				q = s.Read (senddata, 0, senddata.Length);
			}
			s.Dispose ();
			
			cache.Add (idkey, ms.ToArray());
			ms.Dispose ();
			ms = null;
			
			return true;
		}
		public bool PlaySound (string key, int priority)
		{
			for (int i = 0; i < streams.Length; i++) 
			{
				if (streams[i].Playstate != SoundEffect_PlayState.Playing)
				{
					// The key must have been loaded, or the cache lookup throws
					// KeyNotFoundException.
					streams [i].Play (cache [key], priority);
					return true;
				}
			}
			// With all ten slots playing, the first slot whose priority is at most the requested
			// one is restarted; for example, a request at 5 replaces a slot at 5 or lower, while
			// one at 3 returns false if every slot is above 3.
			for (int i = 0; i < streams.Length; i++) 
			{
				if (streams[i].Priority <= priority)
				{
					streams [i].Play (cache [key], priority);
					return true;
				}
			}
			return false;
		}
		public bool PlaySound (string key, int priority, float volume)
		{
			for (int i = 0; i < streams.Length; i++) 
			{
				if (streams[i].Playstate != SoundEffect_PlayState.Playing)
				{
					// The volume is stored before Play so the new track picks it up, and it stays
					// on that slot for later plays.
					streams[i].SetVolume (volume);
					streams [i].Play (cache [key], priority);
					return true;
				}
			}
			for (int i = 0; i < streams.Length; i++) 
			{
				if (streams[i].Priority <= priority)
				{
					streams[i].SetVolume (volume);
					streams [i].Play (cache [key], priority);
					return true;
				}
			}
			return false;
		}
		public void Update ()
		{
			for (int i = 0; i < streams.Length; i++) 
			{
				streams[i].Update ();
			}
		}
	}
}
