/*
 * Declares the screen transition states, two spawn shapes and a struct of player tuning values.
 * The struct covers speed, acceleration, dash regeneration and range, gravity, jump height, dash
 * velocity retention and an integer control_invert.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace SelvaLix
{
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden
    }
    public enum SpawnType { 
        Rotational,
        Square
    }

    public struct PlayerBonuses
    {
       
        public float max_velocity;
        public float acceleration;
        public float dash_regen_rate;
        public float max_dash_range;

        public float gravity_factor;

        public float jump_height_factor;

        public float dash_velocity_retain_factor;

        public int control_invert;
    }
}
