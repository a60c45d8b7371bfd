/*
 * Plays one in-memory sound buffer over and over through an Android AudioTrack. A constructor
 * takes the bytes, either read from a title asset or passed in. It reads the sample rate and
 * channel count from fixed header offsets and builds a 16-bit PCM streaming track. Play starts the
 * track and queues the whole buffer as an asynchronous write. Update, called repeatedly, queues
 * the buffer again each time the last write has finished, and Stop ends playback by setting the
 * state that Update checks.
 */
using System;
using System.IO;
using System.Threading.Tasks;

using Android.Media;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace AndroidAudio
{
	public class SoundEffectLoop
	{
		byte[] filedata;
		
		AudioTrack sound;
		
		SoundEffect_PlayState playstate;
		bool playingtrack;
		
		float volume;
		
		Task playingtask;
		
		public SoundEffectLoop (string filename)
		{
			byte [] d = LoadFile (filename);
			sound = null;
			// The stored volume is applied to both channels on every Play, and SetVolume changes
			// it.
			volume = 100;
			
			filedata = d;
			byte [] fl = new byte [4];
			// Bytes 24–27 are read as a 32-bit integer in the platform's byte order and used as
			// the sample rate; the buffer must hold at least 28 bytes or this indexing throws.
			for(int i=24;i<28;i++)
			{
				fl [i-24] = filedata [i];
			}
			int p = (int) BitConverter.ToInt32 (fl, 0);
			
			fl = new byte [2];
			for (int i = 22; i < 24; i++) 
			{
				fl [i - 22] = filedata [i];
			}
			
			short ch = (short) BitConverter.ToInt16 (fl, 0);
			
			// A channel value of 1 selects mono; every other value, including 0, selects stereo.
			if (ch == 1) 
			{
				sound = new AudioTrack (
					Android.Media.Stream.Music,
					p,
					ChannelConfiguration.Mono,
					Encoding.Pcm16bit,
					1024,
					AudioTrackMode.Stream);
			} else 
			{
				sound = new AudioTrack (
					Android.Media.Stream.Music,
					p,
					ChannelConfiguration.Stereo,
					Encoding.Pcm16bit,
					1024,
					AudioTrackMode.Stream);
			}
		}
		/// <summary>
		/// Same setup as the file-based constructor, but it keeps the caller's array itself as the
		/// buffer that every write plays.
		/// </summary>
		public SoundEffectLoop(byte [] data)
		{
			sound = null;
			volume = 100;
			
			filedata = data;
			byte [] fl = new byte [4];
			for(int i=24;i<28;i++)
			{
				fl [i-24] = filedata [i];
			}
			int p = (int) BitConverter.ToInt32 (fl, 0);
			
			fl = new byte [2];
			for (int i = 22; i < 24; i++) 
			{
				fl [i - 22] = filedata [i];
			}
			
			short ch = (short) BitConverter.ToInt16 (fl, 0);
			
			if (ch == 1) 
			{
				sound = new AudioTrack (
					Android.Media.Stream.Music,
					p,
					ChannelConfiguration.Mono,
					Encoding.Pcm16bit,
					1024,
					AudioTrackMode.Stream);
			} else 
			{
				sound = new AudioTrack (
					Android.Media.Stream.Music,
					p,
					ChannelConfiguration.Stereo,
					Encoding.Pcm16bit,
					1024,
					AudioTrackMode.Stream);
			}
		}
		~SoundEffectLoop()
		{
			this.Stop();
			
			if (playingtask != null)
				playingtask.Dispose();
			
			sound.Dispose();
		}
		public bool IsPlaying
		{
			get
			{
				if (playstate == SoundEffect_PlayState.Playing)
					return true;
				return false;
			}
		}
		public SoundEffect_PlayState Playstate
		{
			get
			{
				return playstate;
			}
		}
		byte [] LoadFile(string filename)
		{
			MemoryStream ms = new MemoryStream ();
			System.IO.Stream s = TitleContainer.OpenStream (filename);
			
			// Copies the asset in chunks of up to 1,024,000 bytes until Read returns 0; for
			// example, a 1,500,000-byte asset could take reads of 1,024,000 and 476,000 bytes.
			byte [] senddata = new byte [1024000];
			int q = 0;
			q = s.Read (senddata, 0, senddata.Length);
			while (q > 0) 
			{
				ms.Write (senddata, 0, q);
				q = s.Read (senddata, 0, senddata.Length);
			}
			s.Dispose ();
			
			byte [] ret = ms.ToArray ();
			ms.Dispose();
			ms = null;
			return ret;
		}
		public void Play()
		{
			// Calling Play while already playing does nothing, so the buffer is not queued twice;
			// if starting throws, Stop resets the state.
			if (playstate != SoundEffect_PlayState.Playing) 
			{
				try 
				{
					sound.Play();
					sound.SetStereoVolume(volume,volume);
					this.playingtask = sound.WriteAsync(filedata, 0, filedata.Length);
					playstate = SoundEffect_PlayState.Playing;
				} 
				catch 
				{
					this.Stop();
				}
			}
		}
		public void Update()
		{
			if (playingtask != null) 
			{
                if (playstate == SoundEffect_PlayState.Playing)
                {
				    // IsCompleted is also true for a faulted task, so any finished write queues
				    // the whole buffer again; this is what loops the sound, and it happens only
				    // while Update keeps being called.
				    if (playingtask.IsCompleted)
                    {
					    this.playingtask = this.sound.WriteAsync(filedata, 0, filedata.Length);
                    }
                    else if(playingtask.IsFaulted)
                    {
                        this.playingtask = this.sound.WriteAsync(filedata, 0, filedata.Length);
                    }
                }
			} 
		}
		public void Stop()
		{
			// Setting Stopped first makes Update stop re-queueing even if stopping the track
			// throws, which the empty catch swallows.
			playstate = SoundEffect_PlayState.Stopped;
			try 
			{
				sound.Stop();
			}
			catch
			{
			}
			playingtrack = false;
		}
		public void SetVolume(float volume)
		{
			this.volume = volume;
			if (sound != null)
				sound.SetStereoVolume (volume, volume);
		}
		public void SetVolume(float volume, float volume2)
		{
			this.volume = volume;
			if (sound != null)
				sound.SetStereoVolume (volume, volume);
		}
	}
}
