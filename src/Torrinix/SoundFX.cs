/*
 * Runs the game's audio on Android through one looping background MusicTrack, a SoundEffectManager
 * holding named short clips, and two SoundEffectLoop players for continuous sounds.
 * LoadSoundEffects has to run first, because CreateSoundClip uses the manager and the volume
 * methods use the loops it creates. The volume methods also need MainMusic, which only
 * ChangeBackgroundTrack or ResumeMusic create. Volumes are integers from 0 to 100 that move in
 * steps of 5 and reach the players as 0.01 multiples. DoSoundFX has to be called regularly so each
 * player's Update runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Content;
using AndroidAudio;
using System.IO;
using Android.Media;
using Android.Content.Res;

namespace Torrinix
{
    class SoundFX
    {
        public string MusicNowPlaying = "";
        public string MusicShouldBePlaying = "";
        public int SoundFXVolume;
        public int MusicVolume;

        //Sound has to be handled on a lower level for this system.

        //Put new sounds here
        List<AudioTrack> AudioStreamPlayers = new List<AudioTrack>();

        /// <summary>
        /// Index of the AudioTrack that PlayAudioClip writes to next.
        /// </summary>
        int laststreamused;

        // background music object
        private MusicTrack MainMusic;
        SoundEffectManager soundeffectsmanager;

        public SoundEffectLoop Saucer_BeamLaser; //Uses the SoundEffect Which is perfect for a looping sound
        public SoundEffectLoop Player_Move;


        /// <summary>
        /// True while this class has started MainMusic and not stopped it; it decides whether
        /// ChangeBackgroundTrack stops the old track and whether ResumeMusic builds a new one.
        /// </summary>
        private bool music_playing;

        /* CALLS */
        public void ResumeMusic()
        {
            // Restarts only when nothing is playing and a track name is remembered; StopMusic
            // keeps MusicNowPlaying, so this brings the same track back as a fresh MusicTrack.
            if (!music_playing && (MusicNowPlaying != string.Empty))
            {
                //Resume Background Music
                MainMusic = new MusicTrack("Content/Music/" + MusicNowPlaying + ".wav");
                MainMusic.Looping = true;
                MainMusic.SetVolume(MusicVolume);
                MainMusic.Play();
                music_playing = true;
            }
        }

        public void ChangeBackgroundTrack(String Music, ContentManager Content)
        {
            //No need to change to the same track over again.
            if (MusicNowPlaying == Music)
            {
                // The name match returns even after StopMusic has stopped that track, so
                // restarting the same track goes through ResumeMusic instead.
                return;
            }

            //To update music mid-stream (like for the level 4 switch) we need to kill the old music.
            if (music_playing == true)
            {
                MainMusic.Stop();
            }

            // An empty name clears both names and the flag and stops the current track, which
            // leaves silence.
            if (Music != "")
            {
                //Start new Background Music
                MainMusic = new MusicTrack("Content/Music/" + Music + ".wav");
                MainMusic.Looping = true;
                MainMusic.SetVolume(MusicVolume);
                MainMusic.Play();
                MusicNowPlaying = Music;
                music_playing = true;
            }
            else
            {
                MusicNowPlaying = "";
                MusicShouldBePlaying = "";
                music_playing = false;

                // stop the music
                MainMusic.Stop();
            }
        }

        private void PlayAudioClip(byte[] buffer, float volume)
        {
            // The whole buffer goes to one track, then the index moves on round-robin: with three
            // players, successive clips use tracks 0, 1, 2 and then 0 again.
            AudioStreamPlayers[laststreamused].WriteAsync(buffer, 0, buffer.Length);
            AudioStreamPlayers[laststreamused].Flush();
            AudioStreamPlayers[laststreamused].SetStereoVolume(volume, volume);

            laststreamused++;

            if (laststreamused >= AudioStreamPlayers.Count)
            {
                laststreamused = 0;
            }
        }

        private byte[] ReadFile(String filename)
        {
            System.IO.Stream stream_sound_rip = Global.Assets.Open(filename, Access.Buffer);
            MemoryStream memStream = new MemoryStream();

            int read;
            byte[] buffer = new byte[1024];
            // Copies the asset into memory 1 KB at a time until Read returns 0, so files of any
            // length and short reads are handled, then returns every byte read.
            read = stream_sound_rip.Read(buffer, 0, buffer.Length);
            while (read > 0)
            {
                memStream.Write(buffer, 0, read);
                read = stream_sound_rip.Read(buffer, 0, buffer.Length);
            }

            buffer = memStream.ToArray();

            stream_sound_rip.Close();
            stream_sound_rip.Dispose();
            memStream.Dispose();

            return buffer;
        }

        public void LoadSoundEffects(string SoundFolder, ContentManager Content)
        {
            //Sound Effects for all these levels

            //Always try and load the soundeffect before the clips
            soundeffectsmanager = new SoundEffectManager();
            // Each clip is registered under a short key that CreateSoundClip looks up, such as
            // "explosion", which the crate crash plays.
            soundeffectsmanager.LoadFile("playerlaser", "Content/Audio/playerlaser.wav");
            soundeffectsmanager.LoadFile("playerengine", "Content/Audio/playershipmove.wav");
            soundeffectsmanager.LoadFile("explosion", "Content/Audio/explosion.wav");
            soundeffectsmanager.LoadFile("saucershoot", "Content/Audio/saucerfire.wav");
            soundeffectsmanager.LoadFile("balloonpop", "Content/Audio/balloonpop.wav");
            soundeffectsmanager.LoadFile("lifeboost", "Content/Audio/lifeboost.wav");
            soundeffectsmanager.LoadFile("hitshield", "Content/Audio/alienhitshield.wav");
            soundeffectsmanager.LoadFile("playerhit", "Content/Audio/playerhit.wav");

            soundeffectsmanager.LoadFile("steamjet", "Content/Audio/steamjet.wav");
            soundeffectsmanager.LoadFile("volcano", "Content/Audio/volcano.wav");
            soundeffectsmanager.LoadFile("ping", "Content/Audio/ping.wav");
            soundeffectsmanager.LoadFile("missile", "Content/Audio/missile.wav");
            soundeffectsmanager.LoadFile("hit", "Content/Audio/hit.wav");
            soundeffectsmanager.LoadFile("miss", "Content/Audio/miss.wav");
            soundeffectsmanager.LoadFile("click", "Content/Audio/click.wav");

            // The loops are players separate from the manager's clips; Player_Move reads the same
            // file as the "playerengine" clip.
            Saucer_BeamLaser = new SoundEffectLoop("Content/Audio/bomberlaser.wav");
            Player_Move=new SoundEffectLoop("Content/Audio/playershipmove.wav");

            // Both volumes reset to 50 on every load, which MakeSoundChanges turns into 0.5.
            SoundFXVolume = 50;
            MusicVolume = 50;            
        }

        //Upon pausing allows player to change sound settings.
        public void MakeSoundChanges()
        {
            // Scales the stored 0–100 setting to the 0–1 range the players take: 50 gives 0.5 and
            // 100 gives 1.
            float soundvol = (0.01f * SoundFXVolume);

            Saucer_BeamLaser.SetVolume(soundvol, soundvol);
            Player_Move.SetVolume(soundvol, soundvol);

            for (int i = 0; i < AudioStreamPlayers.Count(); i++)
            {
                AudioStreamPlayers[i].SetStereoVolume(soundvol, soundvol);
            }

            float musvol = (0.01f * MusicVolume);

            MainMusic.SetVolume(musvol, musvol);
        }

        public void DecreaseSoundFXVolume()
        {
            // Lowers the volume in steps of 5 and clamps it: from 3 it goes to -2, then to 0. The
            // change takes effect at once through MakeSoundChanges.
            SoundFXVolume = SoundFXVolume - 5;
            if (SoundFXVolume < 0)
            {
                SoundFXVolume = 0;
            }

            MakeSoundChanges(MusicVolume, SoundFXVolume);
        }

        public void IncreaseSoundFXVolume()
        {
            // From 98 this gives 103, which is clamped to 100.
            SoundFXVolume = SoundFXVolume + 5;

            if (SoundFXVolume > 100)
            {
                SoundFXVolume = 100;
            }

            MakeSoundChanges(MusicVolume, SoundFXVolume);
        }

        public void DecreaseMusicVolume()
        {
            MusicVolume = MusicVolume - 5;
            if (MusicVolume < 0)
            {
                MusicVolume = 0;
            }

            MakeSoundChanges(MusicVolume, SoundFXVolume);
        }

        public void IncreaseMusicVolume()
        {
            MusicVolume = MusicVolume + 5;

            if (MusicVolume > 100)
            {
                MusicVolume = 100;
            }

            MakeSoundChanges(MusicVolume, SoundFXVolume);
        }

        /// <summary>
        /// Does the same work as the parameterless overload but with the volumes passed in; the
        /// four step methods call it with the current fields.
        /// </summary>
        public void MakeSoundChanges(int MusVol, int SoundVol)
        {
            float soundvol = (0.01f * SoundVol);

            Saucer_BeamLaser.SetVolume(soundvol, soundvol);
            Player_Move.SetVolume(soundvol, soundvol);

            for (int i = 0; i < AudioStreamPlayers.Count(); i++)
            {
                AudioStreamPlayers[i].SetStereoVolume(soundvol, soundvol);
            }

            float musvol = (0.01f * MusVol);

            MainMusic.SetVolume(musvol, musvol);
        }

        public void DoSoundFX()
        {
            //Because we have a track with no APP UI we need a call to update outside of a touch.
            SoundCheck();
        }

        public void CreateSoundClip(string soundclip)
        {
            // Passes SoundFXVolume on its 0–100 scale with 1 as the second argument; the overload
            // below passes 10 and the caller's volume.
            soundeffectsmanager.PlaySound(soundclip, 1, SoundFXVolume);
        }

        public void CreateSoundClip(string SoundClip, float volume)
        {
            soundeffectsmanager.PlaySound(SoundClip, 10, volume);

        }

        public void StopSoundEffects()
        {
        }

        public void SoundCheck()
        {
            // Each player is checked for null, so this can run before LoadSoundEffects or before
            // any music has started.
            if (MainMusic != null)
                MainMusic.Update();

            if (this.soundeffectsmanager != null)
                this.soundeffectsmanager.Update();

            if (this.Saucer_BeamLaser != null)
                this.Saucer_BeamLaser.Update();

            if (this.Player_Move != null)
                this.Player_Move.Update();
        }

        public void StopMusic()
        {
            // MusicNowPlaying stays set, so ResumeMusic can start the same track again.
            music_playing = false;
            MainMusic.Stop();
        }
    }
}
