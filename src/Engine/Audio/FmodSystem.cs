/*
 * Owns one FMOD system object and gives the engine helpers to set it up, create sounds, streams
 * and channel groups, start playback and shut down. Init runs in a fixed order: it checks the
 * library version, falls back to no-sound output when no drivers are found, and only then
 * initialises the system. A failed check or init closes and releases the system and returns false.
 * Sound creation and playback log any non-OK result but throw only when FMOD hands back no object.
 * The volume extension methods turn a failed query into 0.
 */
using System;
using FMOD;
using Microsoft.Xna.Framework;

namespace Engine.Audio
{
    public static class FmodExtensions
    {
        public static float GetVolume(this ChannelGroup channelGroup)
        {
            float val;
            var result = channelGroup.getVolume(out val);

            if (result != RESULT.OK) { return 0.0f; }
            return val;
        }
        public static float GetVolume(this Channel channel)
        {
            float val;
            var result = channel.getVolume(out val);

            if (result != RESULT.OK) { return 0.0f; }
            return val;
        }
    }

    public class SoundSystem
    {
        private FMOD.System _fSystem;

        protected FMOD.System FSystem
        {
            get { return _fSystem; }
        }

        public SoundSystem()
        {
            // The system object exists from construction, but FMOD needs Init to succeed before
            // sounds can be created or played.
            Factory.System_Create(out _fSystem);
        }

        public bool Init(int numChannels, INITFLAGS initflags)
        {
            if (!CheckVersion()) { return false; }

            // Runs before init so the chosen output type is already in place when the system
            // starts.
            CheckHasSoundCard();

            return InitInternal(numChannels, initflags);
        }

        public void Update()
        {
            _fSystem.update();
        }

        /// <summary>
        /// Returns null on failure without logging, so callers must check the result.
        /// </summary>
        public ChannelGroup CreateChannelGroup(string name)
        {
            ChannelGroup group;
            RESULT result = _fSystem.createChannelGroup(name, out group);

            if (result != RESULT.OK)
            {
                return null;
            }
            return group;
        }

        public Sound CreateSound(string name, MODE mode)
        {
            Sound sound;

            // A non-OK result on its own is only logged; the exception is raised only when no
            // handle came back.
            RESULT result = _fSystem.createSound(name, mode, out sound);
            if (result != RESULT.OK)
            {
                DE.Log("CreateSound returned result: {0}", 2f, result);
            }

            if (sound == null)
            {
                throw new Exception(string.Format("Failed to create sound. Error Code {0}", result));
            }

            return sound;
        }

        public Sound CreateStream(string name, MODE mode)
        {
            Sound sound;
            RESULT result = _fSystem.createStream(name, mode, out sound);
            if (result != RESULT.OK)
            {
                DE.Log("CreateStream returned result: {0}", 2f, result);
            }

            if (sound == null)
            {
                throw new Exception(string.Format("Failed to create stream. Error Code {0}", result));
            }

            return sound;
        }

        public Channel PlaySound(Sound sound, ChannelGroup channelGroup, bool startPaused)
        {
            Channel channel;
            // A paused start lets the caller adjust the channel before it is heard.
            RESULT result = _fSystem.playSound(sound, channelGroup, startPaused, out channel);
            if (result != RESULT.OK)
            {
                DE.Log("PlaySound returned result: {0}", 2f, result);
            }

            if (channel == null)
            {
                throw new Exception(string.Format("Failed to play sound. Error Code {0}", result));
            }

            return channel;
        }

        /// <summary>
        /// Virtual so subclasses can add teardown; close shuts the system down before release frees
        /// it.
        /// </summary>
        public virtual void Destroy()
        {
            _fSystem.close();
            _fSystem.release();
        }

        private bool CheckVersion()
        {
            uint version;
            RESULT result = _fSystem.getVersion(out version);

            // VERSION.number is the version the bindings declare; a loaded library reporting a
            // lower number, or a failed query, rejects the system.
            if (result != RESULT.OK || version < VERSION.number)
            {
                DE.Log("Fmod version mismatch...", 2f);
                _fSystem.close();
                _fSystem.release();
                // Nulling the field marks the system as gone after release.
                _fSystem = null;
                return false;
            }
            return true;
        }

        private void CheckHasSoundCard()
        {
            int numDrivers;
            _fSystem.getNumDrivers(out numDrivers);
            // With no audio driver, NOSOUND output lets init succeed silently instead of failing.
            if (numDrivers <= 0)
            {
                _fSystem.setOutput(OUTPUTTYPE.NOSOUND);
            }
        }

        private bool InitInternal(int numChannels, INITFLAGS initflags)
        {
            // IntPtr.Zero passes no extra driver data.
            RESULT result = _fSystem.init(numChannels, initflags, IntPtr.Zero);
            if (result != RESULT.OK)
            {
                DE.Log("Failed to init sound system", 2f);
                _fSystem.close();
                _fSystem.release();
                _fSystem = null;
                return false;
            }
            return true;
        }
    }
}
