/*
 * Plain value types for saved data: a level's time taken, object states and player state; one
 * object's position, velocity and state number; and an input map with a delay and a position.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace SelvaLix
{
    public struct LevelState
    {
        public double TimeTaken { get; set; }
        public List<ObjectState> BackgroundObjects { get; set; }
        public List<ObjectState> UpdatableObjects { get; set; }

        public ObjectState PlayerState { get; set; }
    }

    public struct ObjectState
    {
        public Vector2 Position { get; set; }
        public float VX { get; set; }
        public float VY { get; set; }
        public int state { get; set; }
    }
 

    public struct DelayedInput
    {
        public double Delay { get; set; }
        public InputMap inputs { get; set; }
        public float xPos { get; set; }
        public float yPos { get; set; }
    }
  
}
