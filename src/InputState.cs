/*
 * Keeps two snapshots per player slot, last frame's and this frame's keyboard and gamepad states,
 * so a new press can be told from a held key. Update must run once per frame before any query. The
 * private keyPressed and buttonPressed compare the two snapshots for one player or, with no
 * controlling player, try players One to Four in order and stop at the first that pressed. The
 * menu queries combine those checks: Space, Enter, A or Start to select; Escape, B or Back to
 * cancel; and up or down on the keys, d-pad or left stick.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace SelvaLix
{
    /// <summary>
    /// This and the last frame's keyboard and gamepad states of each player. A press is a key or
    /// button that is down now and was up in the last frame.
    /// </summary>
    public class InputState
    {
        /// <summary>
        /// One slot for each PlayerIndex value; One to Four cast to indices 0 to 3.
        /// </summary>
        public const int MaxInputs = 4;

        /// <summary>
        /// The arrays are readonly references, but Update replaces their elements each frame, and
        /// callers may also write states into them directly.
        /// </summary>
        public readonly KeyboardState[] CurrentKeyboardStates = new KeyboardState[MaxInputs];
        public readonly GamePadState[] CurrentGamePadStates = new GamePadState[MaxInputs];
        public readonly KeyboardState[] LastKeyboardStates = new KeyboardState[MaxInputs];
        public readonly GamePadState[] LastGamePadStates = new GamePadState[MaxInputs];

        public void Update()
        {
            // Last must be copied before Current is overwritten. With the two steps swapped, both
            // snapshots would hold the same state and no press would ever register.
            for (int i = 0; i < MaxInputs; i++)
            {
                LastKeyboardStates[i] = CurrentKeyboardStates[i];
                LastGamePadStates[i] = CurrentGamePadStates[i];

                // Keyboard.GetState takes no player, so all four keyboard slots hold the same
                // state; only the gamepad slots differ by player.
                CurrentKeyboardStates[i] = Keyboard.GetState();
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);
            }
        }

        /// <summary>
        /// With no controlling player, a press by any player counts.
        /// </summary>
        public bool keyPressed(Keys key, PlayerIndex? controllingPlayer)
        {
            // The player found is dropped here; callers that need it use the out overloads below.
            PlayerIndex playerIndex;
            return keyPressed(key, controllingPlayer, out playerIndex);
        }

        public bool buttonPressed(Buttons button, PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return buttonPressed(button, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Example: Space down in Current[0] and up in Last[0] gives true for player One; down in
        /// both gives false.
        /// </summary>
        bool keyPressed(Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;
                int i = (int)playerIndex;
                return CurrentKeyboardStates[i].IsKeyDown(key) && LastKeyboardStates[i].IsKeyUp(key);
            }
            // Each call with a concrete player takes the branch above. The || stops at the first
            // player that pressed, so playerIndex names that player; if none pressed, it ends as
            // Four. Since every keyboard slot is the same, a key press is reported as player One.
            return keyPressed(key, PlayerIndex.One, out playerIndex) || keyPressed(key, PlayerIndex.Two, out playerIndex) ||
                keyPressed(key, PlayerIndex.Three, out playerIndex) || keyPressed(key, PlayerIndex.Four, out playerIndex);
        }

        bool buttonPressed(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;
                int i = (int)playerIndex;
                return CurrentGamePadStates[i].IsButtonDown(button) && LastGamePadStates[i].IsButtonUp(button);
            }
            // Same search over the gamepads, which are read per player, so here playerIndex can
            // name players Two to Four.
            return buttonPressed(button, PlayerIndex.One, out playerIndex) || buttonPressed(button, PlayerIndex.Two, out playerIndex) ||
                buttonPressed(button, PlayerIndex.Three, out playerIndex) || buttonPressed(button, PlayerIndex.Four, out playerIndex);
        }

        public bool IsMenuSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // Keys are tried before buttons, so if both are newly down, playerIndex comes from the
            // key check.
            return keyPressed(Keys.Space, controllingPlayer, out playerIndex) || keyPressed(Keys.Enter, controllingPlayer, out playerIndex) ||
                buttonPressed(Buttons.A, controllingPlayer, out playerIndex) || buttonPressed(Buttons.Start, controllingPlayer, out playerIndex);
        }

        public bool IsMenuCancel(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return keyPressed(Keys.Escape, controllingPlayer, out playerIndex) || buttonPressed(Buttons.B, controllingPlayer, out playerIndex) ||
                buttonPressed(Buttons.Back, controllingPlayer, out playerIndex);
        }

        public bool IsMenuUp(PlayerIndex? controllingPlayer)
        {
            // Unlike select and cancel, these checks report no player.
            return keyPressed(Keys.Up, controllingPlayer) || buttonPressed(Buttons.DPadUp, controllingPlayer) ||
                buttonPressed(Buttons.LeftThumbstickUp, controllingPlayer);
        }

        public bool IsMenuDown(PlayerIndex? controllingPlayer)
        {
            return keyPressed(Keys.Down, controllingPlayer) || buttonPressed(Buttons.DPadDown, controllingPlayer) ||
                buttonPressed(Buttons.LeftThumbstickDown, controllingPlayer);
        }
    }
}
