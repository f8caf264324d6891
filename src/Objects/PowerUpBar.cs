/*
 * Shows a HUD strip of five power-up slots and applies the chosen power-up to GameStats.
 * SetActiveBar highlights one slot and records it in the static currentActiveBar, UsePowerUp
 * applies that slot's effect only when some slot is active, then clears the selection, and
 * ResetBar restores every slot. Each slot is a BarPiece whose isUsable turns false once its
 * power-up is maxed out, blanking its label.
 */
namespace Objects
{
    using Engine;
    using Utils;
    using MvUtils;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    using System.Collections.Generic;

    /// <summary>
    /// One slot's state: its enum name, screen position, label and active and usable flags.
    /// </summary>
    public class BarPiece
    {
        public string barName = "";
        public Vector2 position = Vector2.Zero;
        public Text barText;
        public bool isActive = false;
        public bool isUsable = true;
        public PowerUpBar.BarName name;

        public BarPiece
            (
            PowerUpBar.BarName nameIn,
            Vector2 pos,
            Text text,
            bool isActiveIn,
            bool isUsableIn = true
            )
        {
            this.name = nameIn;
            this.position = pos;
            this.barText = text;
            this.isActive = isActiveIn;
            this.isUsable = isUsableIn;

            // Keeps the starting label so ResetBar can restore it after SetBarText has changed or
            // blanked it.
            this.barName = this.barText.text;
        }
    }

    public class PowerUpBar
    {
        public enum BarName
        {
            /// <summary>
            /// Starting at 1 leaves 0 free to mean that no slot is active.
            /// </summary>
            SPEED = 1,
            MISSILE,
            LASER,
            SHIELD,
            SHIP
        }

        public delegate void MakeBarUsableDelegate(BarName barName);
        public delegate void PowBarSetActiveBarDelegate(BarName barName);
        public delegate void PowBarSetBarTextDelegate(BarName barName, string text);
        public delegate void ResetPowerBarDelegate();
        public delegate void UsePowerUpDelegate(BarName barName, Vector2 position);

        /// <summary>
        /// Static, so the selected slot is shared by every PowerUpBar instance.
        /// </summary>
        public static BarName currentActiveBar = 0;

        private List<BarPiece> barList;

        public BaseSprite activeImage, inactiveImage;

        public PowerUpBar(Vector2 position)
        {
            this.barList = new List<BarPiece>();
            this.activeImage = new BaseSprite("PowerUpBar_Blank_Active", position, new Vector2(133, 23));
            this.inactiveImage = new BaseSprite("PowerUpBar_Blank_Inactive", position, new Vector2(133, 23));
            // Slots are added in enum order, which the fixed barList indexes in UsePowerUp depend
            // on; each label is centred on its slot.
            this.barList.Add(new BarPiece(BarName.SPEED, position, new Text("text", position + this.activeImage.Center, "OCRAStd12", "Speed Up", Color.White, Text.Alignment.CENTER), false, true));
            // Vector2 is a struct, so moving position shifts only the next slot; each starts the
            // image width plus 3 pixels right of the last.
            position.X += this.activeImage.Image.Width + 3;
            this.barList.Add(new BarPiece(BarName.MISSILE, position, new Text("text", position + this.activeImage.Center, "OCRAStd12", "Missile", Color.White, Text.Alignment.CENTER), false, true));
            position.X += this.activeImage.Image.Width + 3;
            this.barList.Add(new BarPiece(BarName.LASER, position, new Text("text", position + this.activeImage.Center, "OCRAStd12", "Double Laser", Color.White, Text.Alignment.CENTER), false, true));
            position.X += this.activeImage.Image.Width + 3;
            this.barList.Add(new BarPiece(BarName.SHIELD, position, new Text("text", position + this.activeImage.Center, "OCRAStd12", "Shield", Color.White, Text.Alignment.CENTER), false, true));
            position.X += this.activeImage.Image.Width + 3;
            this.barList.Add(new BarPiece(BarName.SHIP, position, new Text("text", position + this.activeImage.Center, "OCRAStd12", "Mini-Ship", Color.White, Text.Alignment.CENTER), false, true));
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            for (int a = 0; a < this.barList.Count; a++)
            {
                if (this.barList[a].isActive)
                {
                    // Active slots get the highlighted background; the label is drawn either way.
                    spriteBatch.Draw(this.activeImage.Image, this.barList[a].position, Color.White);
                    this.barList[a].barText.Draw(spriteBatch);
                }
                else
                {
                    spriteBatch.Draw(this.inactiveImage.Image, this.barList[a].position, Color.White);
                    this.barList[a].barText.Draw(spriteBatch);
                }
            }
        }

        public void MakeBarUsable(BarName barName)
        {
            for (int a = 0; a < this.barList.Count; a++)
            {
                if (this.barList[a].name == barName)
                {
                    this.barList[a].isUsable = true;
                }
            }
        }

        public void ResetBar()
        {
            for (int a = 0; a < this.barList.Count; a++)
            {
                // Resets only the bar; GameStats power-up values are left unchanged.
                SetBarText(this.barList[a].name, this.barList[a].barName);
                this.barList[a].isUsable = true;
                this.barList[a].isActive = false;
            }
            currentActiveBar = 0;
        }

        public void SetActiveBar(BarName barName)
        {
            if (barName > BarName.SHIP)
                barName = BarName.SPEED;

            for (int a = 0; a < this.barList.Count; a++)
            {
                if (this.barList[a].name == barName)
                {
                    // Every other slot is cleared, so at most one is active.
                    this.barList[a].isActive = true;
                }
                else if (this.barList[a].isActive == true)
                {
                    this.barList[a].isActive = false;
                }
            }
            currentActiveBar = barName;
        }

        public void SetBarText(BarName barName, string text)
        {
            for (int a = 0; a < this.barList.Count; a++)
            {
                if (this.barList[a].name == barName)
                {
                    this.barList[a].barText.text = text;
                }
            }
        }

        public void UsePowerUp(BarName barName, Vector2 position)
        {
            // Don't use power up if there is no active bar
            if (currentActiveBar == 0)
            {
                return;
            }

            for (int a = 0; a < this.barList.Count; a++)
            {
                // Cancel power up if it isn't usable
                if (this.barList[a].name == barName && this.barList[a].isUsable == false)
                {
                    return;
                }
            }

            switch (barName)
            {
                case BarName.SPEED:
                    // Each use adds 150; from a speed of 150, two uses reach 450 and disable the
                    // slot.
                    GameStats.PlayerSpeed += 150;
                    this.barList[0].isActive = false;

                    if (GameStats.PlayerSpeed >= 450)
                    {
                        this.barList[0].isUsable = false;
                        SetBarText(BarName.SPEED, "");
                    }
                    break;

                case BarName.MISSILE:
                    this.barList[1].isActive = false;
                    this.barList[1].isUsable = false;
                    GameStats.HasMissile = true;
                    SetBarText(BarName.MISSILE, "");
                    break;

                case BarName.LASER:
                    // Laser goes 1 to 2, relabelled Spread Laser, then 2 to 3, after which the
                    // slot is disabled.
                    GameStats.LaserLevel += 1;
                    this.barList[2].isActive = false;

                    if (GameStats.LaserLevel == 2)
                    {
                        SetBarText(BarName.LASER, "Spread Laser");
                    }
                    else if (GameStats.LaserLevel == 3)
                    {
                        this.barList[2].isUsable = false;
                        SetBarText(BarName.LASER, "");
                    }
                    break;

                case BarName.SHIELD:
                    this.barList[3].isActive = false;
                    this.barList[3].isUsable = false;
                    GameStats.HasShield = true;
                    SetBarText(BarName.SHIELD, "");
                    // Calls the delegate that Player.Load set to its shield's Activate.
                    Player.ActivateShield();
                    break;

                case BarName.SHIP:
                    // The first use adds the left mini, the second the right, and the slot is
                    // disabled once both exist.
                    if (!GameStats.HasLeftMini)
                    {
                        GameStats.HasLeftMini = true;
                        this.barList[4].isActive = false;
                    }
                    else if (!GameStats.HasRightMini)
                    {
                        GameStats.HasRightMini = true;
                        this.barList[4].isActive = false;
                    }

                    if (GameStats.HasLeftMini && GameStats.HasRightMini)
                    {
                        this.barList[4].isUsable = false;
                        SetBarText(BarName.SHIP, "");
                    }

                    break;
            }

            // Any applied power-up clears the selection, so the next use needs a new SetActiveBar.
            currentActiveBar = 0;
        }
    }
}
