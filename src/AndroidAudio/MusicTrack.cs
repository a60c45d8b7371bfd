/*
 * Streams a whole audio file through an Android AudioTrack for music playback. The constructor
 * reads the file fully into memory. Play reads the channel count and sample rate from fixed header
 * offsets, rebuilds the AudioTrack and starts an asynchronous write of the bytes. Update must be
 * polled after Play: when the write finishes, it either writes the data again for looping or
 * stops. Volume is kept in a field, so a value set before Play is applied when the track is
 * created.
 */
using System;
using System.Text;
using Microsoft.Xna.Framework;
using Android.Media;
using System.IO;
using System.Threading.Tasks;

namespace AndroidAudio
{
    public class MusicTrack
    {
        private byte[] filedata;
        private AudioTrack sound;
        private SoundEffect_PlayState playstate;
        private bool loop;
        private float volume = 1f;
        /// <summary>
        /// Pending write of filedata into the AudioTrack; Update treats its completion as the end
        /// of one pass.
        /// </summary>
        private Task playingtask;

        public MusicTrack(string filename)
        {
            LoadSong(filename);
        }

        public bool Looping
        {
            get{ return loop;}
            set{ loop = value; }
        }

        private void LoadSong(string filename)
        {
            // Copies the stream in chunks of up to 1,024,000 bytes until Read returns 0, so a file
            // of any length ends up as one array.
            MemoryStream m = new MemoryStream();
            System.IO.Stream fileget = TitleContainer.OpenStream(filename);
            byte[] buffer = new byte[1024000];
            int bufferLength = 0;
            bufferLength = fileget.Read(buffer, 0, buffer.Length);
            while (bufferLength > 0)
            {
                m.Write(buffer, 0, bufferLength);
                bufferLength = fileget.Read(buffer, 0, buffer.Length);
            }
            fileget.Dispose();
            filedata = m.ToArray();
        }

        public bool Play()
        {
            byte[] bSampleRateBits = new byte[4];

            // Bytes 24 to 27 hold the sample rate and bytes 22 to 23 the channel count, matching
            // the offsets of the canonical WAV header.
            for (int i = 24; i < 28; i++)
            {
                bSampleRateBits[i - 24] = filedata[i];
            }
            int sampleRate = BitConverter.ToInt32(bSampleRateBits, 0);

            byte[] bAudioChannelsBits = new byte[2];
            for (int i = 22; i < 24; i++)
            {
                bAudioChannelsBits[i - 22] = filedata[i];
            }

            short audioChannels = BitConverter.ToInt16(bAudioChannelsBits, 0);

            // Any previous track is stopped and released before a new one is built, so calling
            // Play again restarts from the beginning.
            if (sound != null)
            {
                sound.Stop();
                sound.Dispose();
                sound = null;
            }

            // Only a count of exactly 1 selects mono; any other value, including 0, is treated as
            // stereo. The buffer size is set to sampleRate bytes.
            if (audioChannels == 1)
            {
                sound = new AudioTrack(Android.Media.Stream.Music, sampleRate, ChannelConfiguration.Mono, Android.Media.Encoding.Pcm16bit, sampleRate, AudioTrackMode.Stream);
            }
            else
            {
                sound = new AudioTrack(Android.Media.Stream.Music, sampleRate, ChannelConfiguration.Stereo, Android.Media.Encoding.Pcm16bit, sampleRate, AudioTrackMode.Stream);
            }
            // Applies a volume set before Play, else full volume.
            sound.SetStereoVolume(volume, volume);
            sound.Play();
            playingtask = sound.WriteAsync(filedata, 0, filedata.Length);
            playstate = SoundEffect_PlayState.Playing;

            return true;
        }

        public void Update()
        {
            // The Playing check keeps Update away from the track after Stop has disposed it and
            // set it to null.
            if (playstate == SoundEffect_PlayState.Playing && playingtask.IsCompleted)
            {
                if (loop)
                {
                    playingtask = sound.WriteAsync(filedata, 0, filedata.Length);
                }
                else
                {
                    Stop();
                }

            }
        }

        public void Stop()
        {
            playstate = SoundEffect_PlayState.Stopped;
            if (sound != null)
            {
                sound.Stop();
                sound.Dispose();
                sound = null;
            }
        }

        public void SetVolume(float volume)
        {
            this.volume = volume;
            if (sound != null)
            {
                sound.SetStereoVolume(volume, volume);
            }
        }

        public void SetVolume(float volume, float volume2)
        {
            this.volume = volume;
            if (sound != null)
            {
                sound.SetStereoVolume(volume, volume);
            }
        }
    }
}
