/*
 * Holds a 2D view's position, zoom and rotation and turns them into a transform matrix for
 * drawing. The constructor that takes a level clamps the starting centre so the screen stays
 * inside the level. Each Update, unless the camera is locked, moves the view by the current shake
 * offset and eases zoom toward a target set by ZoomBy. get_transformation resets a NaN position or
 * zoom and builds the matrix that places Pos at the screen centre.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SelvaLix
{
    public class Camera
    {
        protected float _zoom;
        public Matrix _transform;
        public Vector2 _pos;
        protected float _rotation;
        public float bufferCap = 0.3f;
        public bool shaking = false;
        public double distanceX;
        public double distanceY;
        public double distance;
        public Random random = new Random();
        public float intensity;
        public int durationInSeconds;
        public int shakeCount = 0;

        public bool isLocked = false;

        public static float MIN_ZOOMTO_AMOUNT = 0.0005f;

        private Level level;

        #region Properties
        public float Zoom
        {
            get { return _zoom; }
            // Values below 0.1 are raised to 0.1, so zoom never reaches zero or goes negative.
            set { _zoom = value; if (_zoom < 0.1f) _zoom = 0.1f; }
        }

        public float Rotation
        {
            get { return _rotation; }
            set { _rotation = value;   }
        }

        public Vector2 Pos
        {
            get { return _pos; }
            set { _pos = value; }
        }

        #endregion


        public static float ratio = 0.22f;
        public static float MAX_PLAYER_X_OFFSET = 1000;


        /// <summary>
        /// Leaves level unset, so only the four-argument constructor supports shaking, which reads
        /// the level's time dilation.
        /// </summary>
        public Camera()
        {
            _zoom = 1.0f;
            _rotation = 0.0f;
            _pos = Vector2.Zero;
        }

        public static int CAMERA_MOVEMENT_SPEED = 10;

        float zoomToRate;
        float zoomTo;

        bool shiftingZoom = false;

        public bool isFollowingPlayer = true;

        public Camera(float zoom, float rotation, Vector2 position, Level lvl)
        {
            _zoom = zoom;
            _rotation = rotation;
            _pos = position;
            level = lvl;
            isLocked = false;

            float screenWidth, screenHeight;

            Viewport viewport = level.ScreenManager.GraphicsDevice.Viewport;
            screenWidth = viewport.Width;
            screenHeight = level.ScreenManager.GraphicsDevice.Viewport.Height;

            // Clamps X so the half-screen around the centre stays inside 0 to level.Width: with a
            // 1280-wide viewport and pos.X of 100, 100 - 640 < 0 sets pos.X to 640. Y is clamped
            // the same way below.
            if (_pos.X + screenWidth / 2 > level.Width)
                _pos.X = level.Width - screenWidth / 2;
            else if (_pos.X - screenWidth / 2 < 0)
                _pos.X = screenWidth / 2;

            if (_pos.Y + screenHeight / 2 > level.Height)
                _pos.Y = level.Height - screenHeight / 2;
            else if (_pos.Y - screenHeight / 2 < 0)
                _pos.Y = screenHeight / 2;

        }

        public virtual void Update(GameTime gameTime)
        {
            // A locked camera skips both the shake and the zoom easing.
            if (isLocked)
                return;
                

            if (shaking)
            {
                // The offset is scaled by the level's time dilation and added to the position;
                // nothing here moves the camera back afterward.
                Vector2 distance = new Vector2((float)(distanceX * level.timeDilation), (float)(distanceY * level.timeDilation));
                Move(distance);
                // The shake ends once its counted frames, at this frame's length, reach the
                // requested duration.
                if (shakeCount * gameTime.ElapsedGameTime.TotalSeconds >= durationInSeconds)
                {
                    shaking = false;
                    shakeCount = 0;

                }
                else
                {
                    // Each frame the shake goes on, shake rolls a new offset; with 1/60-second
                    // frames and a duration of 1, the shake stops once 60 frames are counted.
                    shakeCount += 1;
                    shake(durationInSeconds, intensity);
                }

            }

            if (shiftingZoom)
            {
                float zoomDelta = 0;

                // If the step would be smaller than MIN_ZOOMTO_AMOUNT, a fixed step of 0.0005
                // toward zoomTo is used. Otherwise it is (zoomTo - Zoom) * dt * rate: zoom 1,
                // zoomTo 3, rate 1 and dt 1/60 give about 0.033.
                if (MIN_ZOOMTO_AMOUNT > Math.Abs((zoomTo - Zoom) * (float)gameTime.ElapsedGameTime.TotalSeconds * zoomToRate))
                    zoomDelta = zoomTo < Zoom ? -MIN_ZOOMTO_AMOUNT : MIN_ZOOMTO_AMOUNT;
                else
                    zoomDelta = (zoomTo - Zoom) * (float)gameTime.ElapsedGameTime.TotalSeconds * zoomToRate;

                // Easing ends once zoomTo is no further than this step. The delta of that final
                // frame is not applied.
                if (Math.Abs(zoomTo - Zoom) <= Math.Abs(zoomDelta))
                    shiftingZoom = false;
                else
                    Zoom = Zoom + zoomDelta;

                // A NaN from the easing maths resets zoom to 1 and position to the origin.
                if (float.IsNaN(Pos.X) || float.IsNaN(Pos.Y) || float.IsNaN(Zoom))
                {
                    Zoom = 1.0f;
                    _pos = new Vector2(0, 0);
                }
            }
        }

        public void Move(Vector2 amount)
        {
            _pos += amount;
        }

        public void ZoomBy(float destinationZoom, float zoomRate)
        {
            if (Settings.s.screenstretchMode)
            {
                // The target is relative to the current zoom: at Zoom 1.5, ZoomBy(2, rate) eases
                // toward 3. Outside stretch mode the call does nothing.
                zoomTo = destinationZoom * Zoom;
                zoomToRate = zoomRate;
                shiftingZoom = true;
            }
        }






        public void shake(int idurationInSeconds, float iintensity)
        {
            intensity = iintensity;
            durationInSeconds = idurationInSeconds;

            // Random.Next excludes its upper bound, so each offset is an integer from -5 to 4
            // times intensity; with intensity 2 the range is -10 to 8.
            distanceX = random.Next(-5, 5) * intensity;
            distanceY = random.Next(-5, 5) * intensity;

            // The position cancels out, so this is just the length of the offset (distanceX,
            // distanceY).
            distance = Math.Sqrt(Math.Pow((this._pos.Y + distanceY) - this._pos.Y, 2) + Math.Pow((this._pos.X + distanceX) - this._pos.X, 2));

            shaking = true;
        }

        public Matrix get_transformation(GraphicsDevice graphicsDevice)
        {

            if (float.IsNaN(Pos.X) || float.IsNaN(Pos.Y) || float.IsNaN(Zoom))
            {
                Zoom = 1.0f;
                _pos = new Vector2(0, 0);
            }
            // Applied left to right: shift so Pos is at the origin, rotate, scale by Zoom, then
            // move to the viewport centre. With Pos (500, 300), zoom 2 and an 800x600 viewport,
            // world point (510, 300) becomes (10, 0), then (20, 0), then (420, 300).
            _transform =
              Matrix.CreateTranslation(new Vector3(-_pos.X, -_pos.Y, 0)) *
                                         Matrix.CreateRotationZ(Rotation) *
                                         Matrix.CreateScale(new Vector3(Zoom, Zoom, 0)) *
                                         Matrix.CreateTranslation(new Vector3(graphicsDevice.Viewport.Width * 0.5f, graphicsDevice.Viewport.Height * 0.5f, 0.0f));
            return _transform;
        }
    }
}
