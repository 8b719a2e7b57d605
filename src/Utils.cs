using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace SelvaLix
{
    /// <summary>
    /// Shared helpers: one random source, the white texture, input presses, parallax and the save
    /// device.
    /// </summary>
    public static class Utils
    {
        public static Random random = new Random();

        public static Texture2D white;

        /// <summary>
        /// The storage device chosen for save data.
        /// </summary>
        public static StorageDevice device;

        /// <summary>
        /// A random value in [-r, r].
        /// </summary>
        public static float rand(float r)
        {
            return (float)(random.NextDouble() * 2 - 1) * r;
        }

        public static bool keyPressed(InputState input, Keys key, PlayerIndex? controllingPlayer)
        {
            return input.keyPressed(key, controllingPlayer);
        }

        public static bool buttonPressed(InputState input, Buttons button, PlayerIndex? controllingPlayer)
        {
            return input.buttonPressed(button, controllingPlayer);
        }

        public static void White(ContentManager content)
        {
            white = TextureBank.load("Other/White", content);
        }

        /// <summary>
        /// Offset that moves a layer with the camera: a strength equal to factor gives none, a
        /// larger one makes the layer follow the camera (behind), a smaller one lag it (in front).
        /// </summary>
        public static Vector2 getParallax(Vector2 pos, Vector2 camPos, float strength, float factor)
        {
            return (camPos - pos) * (strength - factor);
        }
    }
}
