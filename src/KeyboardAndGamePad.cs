/*
 * Bundles one keyboard snapshot and one gamepad snapshot in a struct.
 */
namespace SelvaLix{
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework;

    public struct KeyboardAndGamePad
    {
        public KeyboardState keyboard;
        public GamePadState gamepad;
    }
}
