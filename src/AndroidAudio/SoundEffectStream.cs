/*
 * Plays one buffer once per call, building a fresh Android AudioTrack each time, with a priority
 * that decides whether a later Play may take over. Play releases any track still playing and
 * builds a 16-bit PCM streaming track from the sample rate and channel count in the buffer's
 * header bytes. It then queues the whole buffer asynchronously. Update watches that write, and
 * when it ends it either frees the stream or, after a fault, replays the buffer.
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
	public class SoundEffectStream
	{
		byte[] filedata;
		
		AudioTrack sound;
		
		SoundEffect_PlayState playstate;
		bool playingtrack;
		
		int priority;
		float volume;
		
		Task playingtask;
		
		public SoundEffectStream ()
		{
			sound = null;
			priority = 0;
			volume = 100f;
		}
		~SoundEffectStream()
		{
			Stop();
			if (playingtask != null)
				playingtask.Dispose ();
			
			if (sound != null)
				sound.Dispose();
		}
		public int Priority
		{
			get
			{
				return priority;
			}
		}
		public SoundEffect_PlayState Playstate
		{
			get
			{
				return playstate;
			}
		}
		public bool Play(byte [] data, int priority)
		{
			// A lower-priority request is refused, while equal priority is accepted, so a sound
			// can replace another of the same rank.
			if (this.priority > priority)
				return false;
			
			this.filedata = data;
			this.priority = priority;
			
			if (playstate == SoundEffect_PlayState.Playing) 
			{
				if (sound != null) 
				{
					this.Stop();
				}
			}
			
			byte [] fl = new byte [4];
			// Bytes 24–27 give the sample rate and bytes 22–23 the channel count (1 for mono, any
			// other value for stereo); buffers shorter than 28 bytes throw here.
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
			try
			{
				sound.Play();
				sound.SetStereoVolume(volume,volume);
				this.playingtask = sound.WriteAsync(filedata, 0, filedata.Length);
				playstate = SoundEffect_PlayState.Playing;
				return true;
			}
			catch
			{
				this.Stop();
				return false;
			}
		}
		public void Update()
		{
			if (playingtask != null) 
			{
                if (playstate == SoundEffect_PlayState.Playing)
                {
				    // A write that finished without fault ends the sound: priority drops to 0 so
				    // any later request can take this stream, and Stop releases the track.
				    if (playingtask.IsCompleted && !playingtask.IsFaulted)
                    {
					    playingtask.Dispose ();
						playingtask = null;
                        this.priority = 0;
                        this.Stop();
                    }
                    else if(playingtask.IsFaulted)
                    {
                        playingtask.Dispose();
                        playingtask = null;
                        this.Stop();
                        // The same buffer is replayed at the same priority, which Play accepts
                        // because the stored priority equals the argument.
                        this.Play(filedata,priority);
                    }
                }
			}
		}
		public void Stop()
		{
			playstate = SoundEffect_PlayState.Stopped;
			try 
			{
				// With no track yet, this call throws on null, and the empty catch lets Stop be
				// called before any Play.
				sound.Stop();
			}
			catch
			{
			}
			if (sound != null)
			{
				sound.Release ();
				sound = null;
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
