/*
 * Pairs the previous-frame and current-frame InputStates snapshots in one value, so callers can
 * compare frames or pass both together.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace SelvaLix
{
    public struct InputMap
    {
        public InputStates now;
        public InputStates last;

        /// <summary>
        /// The constructor takes last before now, the reverse of the order the fields are declared
        /// in.
        /// </summary>
        public InputMap(InputStates last, InputStates now)
        {
            this.last = last;
            this.now = now;
        }

        /// <summary>
        /// Never assigned in this struct, so Empty returns a default InputMap with both snapshots
        /// at their default values.
        /// </summary>
        static InputMap empty;
        public static InputMap Empty
        {
            get { return empty; }
        }

        /// <summary>
        /// Two maps are equal only when both snapshots are equal by InputStates' own == operator.
        /// </summary>
        public static bool operator ==(InputMap self, InputMap other)
        {
            return self.now == other.now && self.last == other.last;
        }
        public static bool operator !=(InputMap self, InputMap other)
        {
            return !(self.now == other.now && self.last == other.last);
        }

        /// <summary>
        /// Equals and GetHashCode defer to ValueType, which compares and hashes the fields itself
        /// instead of calling the operators above.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
