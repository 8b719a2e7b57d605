using Microsoft.Xna.Framework.Input;

namespace SelvaLix
{
    /// <summary>
    /// What the player asks for in one frame. movement is positive to the left and wmovement
    /// positive upward, each in [-1, 1].
    /// </summary>
    public struct InputStates
    {
        public float movement;
        public float wmovement;
        public bool useItem;

        public static bool operator ==(InputStates self, InputStates other)
        {
            return self.movement == other.movement && self.wmovement == other.wmovement && self.useItem == other.useItem;
        }

        public static bool operator !=(InputStates self, InputStates other)
        {
            return !(self == other);
        }

        public override bool Equals(object obj)
        {
            return obj is InputStates && this == (InputStates)obj;
        }

        public override int GetHashCode()
        {
            return movement.GetHashCode() ^ wmovement.GetHashCode() ^ useItem.GetHashCode();
        }
    }

    /// <summary>
    /// Reads the arrow keys (W A S D in the alternate control mode), Space, and the pad's left
    /// stick, d-pad and A button into InputStates.
    /// </summary>
    public static class InputMapping
    {
        static InputStates last;

        public static InputMap getMapFromKeys(KeyboardState keys, GamePadState pad)
        {
            bool alternate = Settings.s.DorteroControls;
            Keys left = alternate ? Keys.A : Keys.Left;
            Keys right = alternate ? Keys.D : Keys.Right;
            Keys up = alternate ? Keys.W : Keys.Up;
            Keys down = alternate ? Keys.S : Keys.Down;

            InputStates now = new InputStates();
            now.movement = (keys.IsKeyDown(left) || pad.IsButtonDown(Buttons.DPadLeft) ? 1 : 0)
                - (keys.IsKeyDown(right) || pad.IsButtonDown(Buttons.DPadRight) ? 1 : 0) - pad.ThumbSticks.Left.X;
            now.wmovement = (keys.IsKeyDown(up) || pad.IsButtonDown(Buttons.DPadUp) ? 1 : 0)
                - (keys.IsKeyDown(down) || pad.IsButtonDown(Buttons.DPadDown) ? 1 : 0) + pad.ThumbSticks.Left.Y;
            now.useItem = keys.IsKeyDown(Keys.Space) || pad.IsButtonDown(Buttons.A);

            InputMap map = new InputMap(last, now);
            last = now;
            return map;
        }
    }
}
