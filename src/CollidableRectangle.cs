using System;
using Microsoft.Xna.Framework;


namespace SelvaLix
{
    public struct CollidableRectangle
    {
        public Vector2 position; // bounding box's upper left corner position (X and Y)

        private float b_width; // bounding box's width
        private float b_height; // bounding box's height

        /// <summary>
        /// A shared zero-sized box at the origin, whose ck is an empty Rectangle.
        /// </summary>
        private static CollidableRectangle z = new CollidableRectangle(0, 0, Vector2.Zero);
        public static CollidableRectangle Zero
        {
            get { return z; }
        }

        public Vector2 pos
        {
            get { return position; }
            // ck mirrors the float values truncated to int: 10.7 becomes 10.
            set { position = value; ck.X = (int)pos.X; ck.Y = (int)pos.Y; }
        }

        public float Width
        {
            get { return b_width; }
            set { b_width = value; ck.Width = (int)value; }
        }

        public float Height
        {
            get { return b_height; }
            set { b_height = value; ck.Height = (int)value; }
        }


        // The bounding box is a rectangle of Width x Height dimensions with its upper left corner at coordinates pos.X and pos.Y
        // This constructor allows the user to specify the desired bounding rectangle's width, height, and upper left corner position

        public bool Equals(Object obj)
        {
            if (!(obj is CollidableRectangle))
            {
                return false;
            }

            CollidableRectangle col = (CollidableRectangle)obj;

            if(col.pos.Equals(pos) && col.Width == Width && col.Height == Height)
                return true;
            return false;
        }

        /// <summary>
        /// Fields are set directly, bypassing the setters, so ck stays empty until pos, Width or
        /// Height is assigned.
        /// </summary>
        public CollidableRectangle(float w, float h, Vector2 p)
        {
            b_width = w;
            b_height = h;
            position = p;
            ck = new Rectangle();
        }


        public Rectangle ck; //N.B. These are separated out as the collision detection requies Rectangles

        public Rectangle checkable
        {
            get{ return ck; }
        }

    }
}
