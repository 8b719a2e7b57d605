using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace SelvaLix
{
    class Constants
    {
        public static float Gravity = 3600;
        public static float TerminalVelocity = 1000;

        /// <summary>
        /// Negative, which points upward in XNA's Y-down screen space.
        /// </summary>
        public static float VelocityOffEnemy = -1200;

        public static float PlayerCinematicWalkSpeed = 200f;

        public static float TimeBeforeLevelTransitionOnEnd = 3f;

        public static float LevelOffsetBuffer = 0;

        //Autoplacing scenery constraints
        public static float MinAutoplaceScale = .46f;
        public static float MaxAutoplaceScale = 1.6f;

        //~30 fps
        public static double MaxTimeStepInterval = 1.0 / 30.0;

        public static string WebServerURL = "http://www.game-scores.example/hatlandscores/";

        /// <summary>
        /// Chance that an enemy drops a hat
        /// </summary>
        public static double PowerupHatDropChance = .9;

        /// <summary>
        /// Cutoff time should exceed time step.  If there is a large time step, particle emitters and animations need to catch up.
        /// </summary>
        public static float FramerateCutoff = 1.0f / 45.0f;

        /// <summary>
        /// SpriteBatch layer depths in the 0-1 range, 0.001 apart.
        /// </summary>
        public static float PlayerDepth = .498f;
        public static float CloneDepth = .499f;

        public static float songTransitionSpeed = 2.5f;

        public void loadContent()
        {

        }

    }
}
