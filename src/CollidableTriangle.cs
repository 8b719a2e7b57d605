/*
 * Holds three corner points as a value type; the properties only read and write the backing
 * fields, with no ordering or checking of the points.
 */
using Microsoft.Xna.Framework;

namespace SelvaLix
{
    public struct CollidableTriangle
    {
        private Vector2 point1;

        private Vector2 point2;

        private Vector2 point3;

        public Vector2 p1
        {
            get { return point1; }
            set { point1 = value; }
        }

        public Vector2 p2
        {
            get { return point2; }
            set { point2 = value; }
        }

        public Vector2 p3
        {
            get { return point3; }
            set { point3 = value; }
        }
    }
}
