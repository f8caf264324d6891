/*
 * Wraps one FMOD sound used as music. The constructor loads it through DE.SoundSystem, either
 * streamed or fully loaded and optionally looping, and Play starts it on a channel that Stop,
 * Pause, Resume and Volume then control.
 */
using FMOD;
using Microsoft.Xna.Framework;

namespace Engine.Audio
{
    public class DESong
    {
        private readonly Sound _sound;
        /// <summary>
        /// Set only by Play, so the other channel calls need a prior Play.
        /// </summary>
        private Channel _channel;

        public float Volume
        {
            get { return _channel.GetVolume(); }
            // Out-of-range values are clamped, e.g. 1.4 becomes 1.
            set { _channel.setVolume(MathHelper.Clamp(value, 0f, 1f)); }
        }

        public DESong(string name, bool loop, bool stream)
        {
            _sound = stream
                         ? DE.SoundSystem.CreateStream(name, (loop ? MODE.LOOP_NORMAL : MODE.DEFAULT) | MODE._2D)
                         : DE.SoundSystem.CreateSound(name, (loop ? MODE.LOOP_NORMAL : MODE.DEFAULT) | MODE._2D);
        }

        public void Play(ChannelGroup channelGroup, bool startPaused = false)
        {
            _channel = DE.SoundSystem.PlaySound(_sound, channelGroup, startPaused);
        }

        public void Stop()
        {
            _channel.stop();
        }

        public void Pause()
        {
            _channel.setPaused(true);
        }

        public void Resume()
        {
            _channel.setPaused(false);
        }

        public void Destroy()
        {
            _sound.release();
        }
    }
}
