/*
 * Wraps a fully loaded, non-looping 2D FMOD sound that can be played on a given channel group and
 * released.
 */
using FMOD;
using Microsoft.Xna.Framework;

namespace Engine.Audio
{
    public class DESoundEffect
    {
        private readonly Sound _sound;
        /// <summary>
        /// Each Play replaces this, so Volume acts only on the most recent playback.
        /// </summary>
        private Channel _channel;

        public float Volume
        {
            get { return _channel.GetVolume(); }
            set { _channel.setVolume(MathHelper.Clamp(value, 0f, 1f)); }
        }

        public DESoundEffect(string name)
        {
            _sound = DE.SoundSystem.CreateSound(name, MODE._2D);
        }

        public void Play(ChannelGroup channelGroup)
        {
            _channel = DE.SoundSystem.PlaySound(_sound, channelGroup, false);
        }

        public void Destroy()
        {
            _sound.release();
        }
    }
}
