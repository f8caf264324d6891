/*
 * Keeps a named registry of sprite-sheet animations for one object and plays one of them at a
 * time. Add registers sheets under unique names and sets their timing, looping and direction.
 * SetCurrent selects one, rewinds it to its start frame and can attach a one-shot completion
 * callback. Update then positions, advances and checks that sheet each frame, and Draw renders it.
 * Update and Draw skip all work while the current entry has no sheet.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Utils;

namespace Engine
{
    public class Animations
    {
        /// <summary>
        /// Whichever registry entry SetCurrent last selected; it starts as a placeholder Anim that
        /// is not in the registry.
        /// </summary>
        private Anim _currentAnimation;
        private List<Anim> anims;
        /// <summary>
        /// This stays null with the parameterless constructor; the sheet then keeps its own
        /// position unless an override position is given.
        /// </summary>
        private GameObject owner;
        /// <summary>
        /// Override position passed to SetCurrent; Vector2.Zero means no override, so an animation
        /// cannot be pinned to exactly (0,0) this way.
        /// </summary>
        private Vector2 _position;

        public Animations()
        {
            anims = new List<Anim>();
            _currentAnimation = new Anim();
            _position = Vector2.Zero;
        }

        public Animations(GameObject ownerIn) : this()
        {
            owner = ownerIn;
        }

        public void Update(float deltaTime)
        {
            if (_currentAnimation.sheet == null)
            {
                return;
            }

            // Precedence is a non-zero override first, then the owner's position, then the sheet's
            // own position; e.g. override (0,0) with the owner at (40,20) places the sheet at
            // (40,20).
            _currentAnimation.sheet.Position = _position != Vector2.Zero ? _position : owner?.Position ?? _currentAnimation.sheet.Position;
            _currentAnimation.sheet.Update(deltaTime);

            // The callback fires once, on the first update after the sheet reports finished, and
            // is then cleared so later updates do not repeat it.
            if (_currentAnimation.callback != null && _currentAnimation.sheet.isFinished)
            {
                _currentAnimation.callback.Invoke();
                _currentAnimation.callback = null;
            }
        }

        public void FadeColorForObject(string prop, Color toColor, float duration, float delay, Action onComplete = null)
        {
            _currentAnimation.sheet.FadeColorForObject(prop, toColor, duration, delay, onComplete);
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (_currentAnimation.sheet == null)
            {
                return;
            }
            _currentAnimation.sheet.Draw(spriteBatch);
        }

        public bool Add(string name, SpriteSheet sheet, int delay, bool loop, bool reverse = false)
        {
            // Names act as unique keys: a duplicate is logged and returns false without touching
            // the sheet passed in.
            foreach (Anim a in this.anims)
            {
                if (a.name == name)
                {
                    DE.Log("That animation name already exists in the list", 1f);
                    return false;
                }
            }
            // delay is milliseconds per frame; the start and finish frames are left as the sheet
            // already has them.
            Anim anim = new Anim();
            anim.name = name;
            anim.sheet = sheet;
            anim.sheet.loop = loop;
            anim.sheet.millisecondsPerFrame = delay;
            anim.sheet.isBackward = reverse;

            this.anims.Add(anim);

            return true;
        }

        public bool Add(string name, SpriteSheet sheet, int delay, bool loop, bool reverse, Point startFrame, Point finishFrame)
        {
            foreach (Anim a in this.anims)
            {
                if (a.name == name)
                {
                    DE.Log("That animation name already exists in the list", 1f);
                    return false;
                }
            }
                // Same as the shorter overload but also sets the frame range; SetCurrent rewinds
                // to this startFrame.
                Anim anim = new Anim();
                anim.name = name;
                anim.sheet = sheet;
                anim.sheet.loop = loop;
                anim.sheet.millisecondsPerFrame = delay;
                anim.sheet.isBackward = reverse;
                anim.sheet.startFrame = startFrame;
                anim.sheet.finishFrame = finishFrame;

                this.anims.Add(anim);

                return true;
            }

        /// <summary>
        /// The override is overwritten before anything else, so even a call that returns false
        /// changes or clears it.
        /// </summary>
        public bool SetCurrent(string name, Action callBack = null, bool reset = false, float rotation = 0.0f, Vector2 position = default(Vector2))
        {
            _position = position;

            // Switching to a different name looks it up, rewinds it, snaps it to the owner and
            // applies the rotation; isFinished is cleared only when reset is true.
            if (_currentAnimation.name != name)
            {
                foreach (Anim a in this.anims)
                {
                    if (a.name == name)
                    {
                        _currentAnimation = a;
                        _currentAnimation.callback = callBack;
                        _currentAnimation.sheet.CurrentFrame = _currentAnimation.sheet.startFrame;
                        if (owner != null)
                            _currentAnimation.sheet.Position = owner.Position;
                        _currentAnimation.sheet.Rotation = rotation;
                        if (reset)
                            _currentAnimation.sheet.isFinished = false;
                        return true;
                    }
                }
            }
            else if (reset)
            {
                // Re-selecting the current name does nothing unless reset is set; then it replaces
                // the callback and rotation and clears isFinished without rewinding the frame.
                _currentAnimation.callback = callBack;
                _currentAnimation.sheet.isFinished = false;
                _currentAnimation.sheet.Rotation = rotation;
                return true;
            }
            // False means the name is not registered, or it is already current and reset was
            // false.
            return false;
        }

        public bool SetDelay(string name, int delay)
        {
            // Changes only the first entry with that name, whether or not it is playing; returns
            // false if none matches.
            foreach (Anim a in anims)
            {
                if (a.name == name)
                {
                    a.sheet.millisecondsPerFrame = delay;
                    return true;
                }
            }
            return false;
        }

        public string CurrentAnimation
        {
            get
            {
                // Before any successful SetCurrent this is the placeholder's name.
                return _currentAnimation.name;
            }
        }
    }
}
