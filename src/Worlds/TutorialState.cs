/*
 * Steps a new pilot through a fixed list of instructions shown in a text box, one step per
 * completed action. A chain of bool flags records each completed step. A step that finishes sets
 * isFadeOut and returns, and the next Update clears that flag and advances to the next
 * instruction. The else-if chain tests only the first unfinished step, and each test requires
 * !isFadeOut, so a step cannot complete before its text appears. Pressing Enter sets isExit, and
 * the caller should poll isFinished, which becomes true on the following call.
 */
using System.Collections.Generic;
using Engine;
using Microsoft.Xna.Framework;
using Utils;
using Objects;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MvUtils;

namespace Worlds
{
    public class TutorialState
    {
        /// <summary>
        /// Becomes true on the Update call after exit was requested; nothing in this class resets
        /// it.
        /// </summary>
        public bool isFinished;
        /// <summary>
        /// Nine entries, indices 0 to 8. Each non-exit fade advances instructionIndex by one, so at
        /// most eight such fades fit in the list.
        /// </summary>
        List<string> instructions;

        // Exit text for the last instruction.
        string exitTutorialString;

        // new TextBox(int x, int y, int width, int height, string font, Color fillColor, Color borderColor, Text.Alignment alignment)
        TextBox instructBox;

        // Keep track of current instruction.
        int instructionIndex;

        // Tutorial Powerup to keep track of.
        PowerUp tutPowerUp;

        // Tutorial player to keep track of the players location and scale.
        Player tutPlayer;

        // Exit box border change color.
        Color borderColor;

        // Helper Text.
        Text pressEnterText;

        // Exit Box. Change red, green, blue, alpha when player is allowed to exit the tutorial.
        int red, green, blue, alpha;

        // Tutorial conditional statements.
        bool isWKey, isSKey, isAKey, isDKey, isEnterKey, isMouseHeld, isSpaceBar, isPowerUp, isPowerUpActive, isModule, isModuleActive, isFadeOut, isExit, isOutro;
        
        // Pickup Timer.
        double pickUpTimer;

        // Constructor.
        public TutorialState(Player player)
        {
            // Instructions List.
            instructions = new List<string>();
            // The player's name is read once, here, and copied into the first message and the exit
            // message.
            instructions.Add("Welcome back " + GameSettings.PlayerName + "!\nIt's been a while since you've flown,\nso let's refresh your memory on the controls.\nHold the 'W' key to move Up.");
            instructions.Add("Good. Now Hold the 'A' key to move Left.");
            instructions.Add("Great! Now Hold the 'S' key to move Down.");
            instructions.Add("Awesome! Now Hold the 'D' key to move Right.");
            instructions.Add("Now that we have basic controls down,\nit's time to use your laser.\nWe've installed a Rapid Fire mechanism on your ship.\nHold down the 'Left Mouse Button' for Rapid Fire.");
            instructions.Add("As I'm sure you've noticed, your ship is rather slow and unimpressive.\nI'm sending out a container holding an upgrade module inside.\nYou'll have to shoot it to get to the module.");
            instructions.Add("Keep an eye out for these containers,\nI will send them out as often as I can to help you.\nFly into the module to collect it.");
            instructions.Add("It's up to you how you use the upgrade modules.\nAs you collect them they will highlight an upgrade option\non your Heads Up Display.\nGo ahead and press the 'Space Bar' to use\nthe 'Speed Up' upgrade option.");
            instructions.Add("Once you use an upgrade it is permanent, so choose them wisely!\nYour ship has come pre-engineered with many upgrade options,\nbut they can only be activated using the upgrade modules.\nDon't ask me why, that's just the way it is.\nOnce you feel comfortable with controlling your ship,\ngo ahead and press the 'Enter' key.");

            // The Statement for Exiting the Tutorial.
            exitTutorialString = "Enemy ships are approaching your location!" + "\nGood luck " + GameSettings.PlayerName + "!";

            // Instruction 'Press Enter.' text.
            pressEnterText = new Text("text", new Vector2(DE.Camera.Width * .5f, DE.Camera.Height * .5f), "Times18", "Press 'Enter' at any time to exit the tutorial.", Color.White, Text.Alignment.CENTER, 1f, 0f);

            // What we need to see the message.
            instructBox = new TextBox(10, 75, DE.Camera.Width - 20, 175, "Times18", new Color(0, 0, 0, 0), Color.Blue, Text.Alignment.CENTER);
            instructionIndex = 0;
            // The first instruction, asking for the W key, shows from the moment the tutorial is
            // built.
            instructBox.Text = instructions[instructionIndex];

            // Start the Pickup Timer.
            pickUpTimer = 0;

            // Collect the player object.
            tutPlayer = player;

            // Exit Box Border Color.
            borderColor = Color.Silver;
            red = borderColor.R;
            green = borderColor.G;
            blue = borderColor.B;
            alpha = borderColor.A;
        }

        public void Update(float deltaTime)
        {
            // A fade-out set by the last update ends here; a step's fade brings up the next
            // instruction.
            if (isFadeOut)
            {
                isFadeOut = false;
                // Uses a pre-increment, so the new index selects the text. For example, W held at
                // index 0 sets the fade, and the next call shows index 1, the A key.
                if (!isExit) instructBox.Text = instructions[++instructionIndex];
            }

            if (!isExit)
            {
                // Allow player to exit at anytime.
                if (DEInput.IsNewKeyPress(Keys.Enter))
                {
                    isExit = true;
                    isFadeOut = true;
                }

                if (isPowerUpActive)
                {
                    tutPowerUp.Update(deltaTime);
                    // The power-up spawns at y = -50, so collision is checked only once its
                    // position lies inside the camera bounds.
                    if (DE.Camera.Bounds.Contains(tutPowerUp.Position))
                    {
                        if (CheckCollision())
                        {
                            isPowerUpActive = false;
                            isFadeOut = true;
                        }
                    }
                }

                if (isModuleActive)
                {
                    pickUpTimer += deltaTime;
                    // Ends the module step after 10 units of summed deltaTime, then resets the
                    // timer for any later use.
                    if (pickUpTimer >= 10)
                    {
                        isModuleActive = false;
                        isFadeOut = true;
                        pickUpTimer = 0;
                    }
                }

                if (!isWKey)
                {
                    // Go to next instruction.
                    if (DEInput.IsKeyDown(Keys.W))
                    {
                        isWKey = true;
                        isFadeOut = true;
                        // Returns straight away, so no later step is considered until the next
                        // call has shown the new text.
                        return;
                    }

                }
                //check what instruction should appear % keep track of which instruction we are on
                else if (isWKey && !isAKey && !isFadeOut)
                {
                    if (DEInput.IsKeyDown(Keys.A))
                    {
                        isAKey = true;
                        isFadeOut = true;
                        return;
                    }
                }
                else if (isWKey && isAKey && !isSKey && !isFadeOut)
                {
                    if (DEInput.IsKeyDown(Keys.S))
                    {
                        isSKey = true;
                        isFadeOut = true;
                        return;
                    }
                }
                else if (isWKey && isAKey && isSKey && !isDKey && !isFadeOut)
                {
                    if (DEInput.IsKeyDown(Keys.D))
                    {
                        isDKey = true;
                        isFadeOut = true;
                        return;
                    }
                }
                else if (isWKey && isAKey && isSKey && isDKey && !isMouseHeld && !isFadeOut)
                {
                    if (DEInput.IsLeftMouseDown())
                    {
                        isMouseHeld = true;
                        isFadeOut = true;
                        return;
                    }
                }
                else if (isWKey && isAKey && isSKey && isDKey && isMouseHeld && !isPowerUp && !isFadeOut)
                {
                    // Spawns the power-up at the top centre of the camera. This step sets no fade,
                    // so instruction 5 stays up while the power-up drifts in.
                    tutPowerUp = new PowerUp("PowerUp", new Vector2(DE.Camera.Width * .5f, -50));
                    isPowerUp = true;
                    isPowerUpActive = true;
                    return;
                }
                else if (isWKey && isAKey && isSKey && isDKey && isMouseHeld && isPowerUp && !isModule && !isFadeOut)
                {
                    // Starts the module step on the next call after the power-up spawns. The
                    // 10-unit timer above ends it with a fade.
                    isModule = true;
                    isModuleActive = true;
                    return;
                }
                else if (isWKey && isAKey && isSKey && isDKey && isMouseHeld && isPowerUp && isModule && !isSpaceBar && !isFadeOut)
                {
                    // IsNewKeyPress reacts only to a fresh press, unlike the held-key checks used
                    // for movement.
                    if (DEInput.IsNewKeyPress(Keys.Space))
                    {
                        isSpaceBar = true;
                        isFadeOut = true;
                        return;
                    }
                }
                else if (isWKey && isAKey && isSKey && isDKey && isMouseHeld && isPowerUp && isModule && isSpaceBar && !isEnterKey && !isFadeOut)
                {
                    if (DEInput.IsNewKeyPress(Keys.Enter))
                    {
                        isEnterKey = true;
                        isExit = true;
                        instructBox.Text = exitTutorialString;
                        return;
                    }
                }
            }
            else
            {
                if (!isFadeOut)
                {
                    // Reached on the call after isExit was set, once the fade flag set with it has
                    // been cleared at the top of Update.
                    isFinished = true;
                    // Exit to gameplay.
                }
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            instructBox.Draw(spriteBatch);
            // Draws a 2-pixel border in borderColor around the text box's rectangle.
            LineDrawer.DrawRectangle(spriteBatch, 2, borderColor, instructBox.Box);
            // The power-up is drawn only while its step is active.
            if (isPowerUpActive) { tutPowerUp.Draw(spriteBatch); }
            // The exit hint disappears as soon as exit is requested.
            if (!isExit) { pressEnterText.Draw(spriteBatch); }
        }

        bool CheckCollision()
        {
            return false;
        }
    }
}
