/*
 * Holds music and sound-effect volumes as integers that are scaled by 0.01, with both starting at
 * 50. It forwards track changes, volume changes and clip creation to Torrinix.Global.SoundManager.
 * It also stops, disposes and drops the SoundEffectInstance objects kept in audioclips.
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using System.Collections.Generic;
using System.Linq;

namespace Secret_Santa
{
    public class SoundManager
    {
        private List<SoundEffectInstance> audioclips = new List<SoundEffectInstance>();
        private int soundfxvolume;
        private int musicvolume;
        private string musicnowplaying = string.Empty;
        private SoundEffect mainmusic;
        private SoundEffect miss;
        private SoundEffect hit;

        public SoundEffect CorrectHit
        {
            get { return hit; }
        }

        public SoundEffect MissHit
        {
            get { return miss; }
        }

        public SoundManager()
        {
            musicvolume = 50;
            soundfxvolume = 50;
        }

        public void ChangeBackgroundTrack(string music, ContentManager content)
        {
            Torrinix.Global.SoundManager.ChangeBackgroundTrack(music, content);
        }

        public void LoadSoundEffects(string soundfolder, ContentManager content)
        {

        }

        public void MakeSoundChanges()
        {
            // A setting of 50 becomes 0.5f, which is applied to every clip still held before the
            // settings are forwarded.
            float vol = (float)(0.01f * soundfxvolume);
            for (int i = 0; i < audioclips.Count(); i++)
            {
                audioclips[i].Volume = vol;
            }
            Torrinix.Global.SoundManager.MakeSoundChanges(musicvolume, soundfxvolume);
        }

        /// <summary>
        /// The arguments are applied and forwarded, but they are not stored in musicvolume or
        /// soundfxvolume.
        /// </summary>
        public void MakeSoundChanges(int musicvol, int soundvol)
        {
            float vol = (float)(0.01f * soundvol);
            for (int i = 0; i < audioclips.Count(); i++)
            {
                audioclips[i].Volume = vol;
            }
            Torrinix.Global.SoundManager.MakeSoundChanges(musicvol, soundvol);
        }

        public void DoSoundFX()
        {
            Torrinix.Global.SoundManager.SoundCheck();
        }

        public void CreateSoundClip(string soundclip)
        {
            Torrinix.Global.SoundManager.CreateSoundClip(soundclip, soundfxvolume);
        }

        /// <summary>
        /// Uses the given volume instead of the stored effects volume.
        /// </summary>
        public void CreateSoundClip(string soundclip, int volume)
        {
            Torrinix.Global.SoundManager.CreateSoundClip(soundclip, volume);
        }

        public void StopSoundEffects()
        {
            // Walking backwards lets RemoveAt run without shifting entries that have not yet been
            // visited. Each clip is stopped before it is disposed.
            for (int index = audioclips.Count(); index > 0; index--)
            {
                if (audioclips[index - 1].State == SoundState.Playing)
                {
                    audioclips[index - 1].Stop();
                }
                if (!audioclips[index - 1].IsDisposed)
                {
                    audioclips[index - 1].Dispose();
                }
                audioclips.RemoveAt(index- 1);
            }
        }

        public void SoundCheck()
        {
            // Only clips that have stopped are disposed and removed. Playing or paused clips stay
            // in the list.
            for (int index = audioclips.Count(); index > 0; index--)
            {
                if (audioclips[index - 1].State == SoundState.Stopped)
                {
                    if (!audioclips[index - 1].IsDisposed)
                    {
                        audioclips[index - 1].Dispose();
                    }
                    audioclips.RemoveAt(index - 1);
                }
            }
        }
    }
}
