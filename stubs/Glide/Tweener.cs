// Stand-in for the Glide tweening library, which no package registry serves: only the members
// that the game calls, written from its callers.
using System.Collections.Generic;

namespace Glide
{
    /// <summary>
    /// Holds the running tweens and advances them.
    /// </summary>
    public class Tweener
    {
        private readonly List<Tween> _tweens = new List<Tween>();

        /// <summary>
        /// Moves each public property or field of target named in values from its value now to the
        /// given one.
        /// </summary>
        public Tween Tween<T>(T target, object values, float duration, float delay = 0) where T : class
        {
            var tween = new Tween { Target = target, Duration = duration, Delay = delay };
            foreach (var member in values.GetType().GetProperties())
            {
                tween.AddVar(new GlideInfo(target, member.Name), member.GetValue(values));
            }
            return AddTween(tween);
        }

        public Tween AddTween(Tween tween)
        {
            tween.Parent = this;
            _tweens.Add(tween);
            return tween;
        }

        internal void Remove(Tween tween)
        {
            _tweens.Remove(tween);
        }

        /// <summary>
        /// Runs over a copy, so a completion may add or cancel tweens.
        /// </summary>
        public void Update(float seconds)
        {
            foreach (var tween in _tweens.ToArray())
            {
                if (tween.Parent == this && tween.Advance(seconds))
                {
                    tween.Finish();
                }
            }
        }
    }
}
