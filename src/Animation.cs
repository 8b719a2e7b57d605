/*
 * Steps through the frames of a sprite sheet over time and draws the current frame, or a chosen
 * one, with SpriteBatch. The constructor derives the frame count from the texture and frame sizes.
 * Update moves currentFrameIndex forward or backward once enough time has built up, wrapping when
 * looping and setting isFinished otherwise. The Draw overloads turn an index into a source
 * rectangle, and Reset returns to frame 0. State lives in public fields, so callers may change
 * speed, isLooping or isReversed between updates.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace SelvaLix
{
    public class Animation
    {
        /// <summary>
        /// Seconds per frame, read once by the constructor into speed; changing it later does not
        /// affect animations already built.
        /// </summary>
        public static float DEFAULT_SPEED = 1.0f / 30.0f;
        /// <summary>
        /// The total number of frames in this animation.
        /// </summary>
        public uint numberOfFrames;
        /// <summary>
        /// The current index of this animation.
        /// </summary>
        public uint currentFrameIndex;
        /// <summary>
        /// The time sense the last frame was rendered.d
        /// </summary>
        private float timeSinceLastFrame;
        /// <summary>
        /// The width in pixels of each frame.
        /// </summary>
        public uint frameWidth;
        /// <summary>
        /// The height in pixels of each frame.
        /// </summary>
        public uint frameHeight;
        /// <summary>
        /// How fast the animation is.
        /// </summary>
        public float speed;
        /// <summary>
        /// The sprite to animate. must be horrizontally aligned.
        /// </summary>
        public Texture2D texture;
        /// <summary>
        /// Set only by Update when isLooping is false and the end is reached in the current
        /// direction; once set, Update stops stepping until Reset clears it.
        /// </summary>
        public bool isFinished;
        public bool isLooping = true;
        /// <summary>
        /// When true, Update steps the index downward and wraps from 0 to the last frame.
        /// </summary>
        public bool isReversed;

        public Animation(Texture2D tex, uint width, uint height)
        {
            speed = DEFAULT_SPEED;
            texture = tex;
            frameHeight = height;
            frameWidth = width;
            currentFrameIndex = 0;
            timeSinceLastFrame = 0.0f;
            // Counts whole columns, then multiplies by the texture height before dividing by
            // frameHeight: a 256x128 sheet with 64x64 frames gives 256/64 = 4, 4*128 = 512, 512/64
            // = 8 frames. frameWidth and frameHeight must be nonzero, since both are divisors.
            numberOfFrames = (uint)((uint)(tex.Width) / frameWidth * tex.Height) / frameHeight;
            isFinished = false;
            isLooping = true;
        }

        public void Update(GameTime gametime)
        {
            timeSinceLastFrame += (float)gametime.ElapsedGameTime.TotalSeconds;
            // The comparison is strict, at most one frame is stepped per call however much time
            // passed, and the timer is zeroed rather than reduced by speed, so leftover time is
            // dropped.
            if (timeSinceLastFrame > speed)
            {
                if (!isReversed)
                {
                    if (!isLooping)
                    {
                        // Catches the last frame before it would wrap: with 8 frames, the update
                        // at index 7 marks the animation finished and leaves the index at 7.
                        if (currentFrameIndex + 1 >= numberOfFrames)
                        {
                            isFinished = true;
                        }
                    }
                    if (!isFinished)
                    {
                        // Wraps to 0 past the last frame; a non-looping animation only gets here
                        // while it is not yet at the end.
                        currentFrameIndex = currentFrameIndex + 1 >= numberOfFrames ? 0 : currentFrameIndex + 1;
                        timeSinceLastFrame = 0.0f;
                    }
                }
                else
                {
                    if (!isLooping)
                    {
                        // currentFrameIndex is unsigned, so this holds only at 0, where a
                        // non-looping reversed animation finishes.
                        if (currentFrameIndex <= 0)
                        {
                            isFinished = true;
                        }
                    }
                    if (!isFinished)
                    {
                        // Steps down by one, wrapping from 0 to numberOfFrames - 1 when looping.
                        currentFrameIndex = currentFrameIndex == 0 ? numberOfFrames - 1 : currentFrameIndex - 1;
                        timeSinceLastFrame = 0.0f;
                    }
                }
            }
        }

        /// <summary>
        /// Draws at native size with a white tint. The source x is the column index times
        /// texture.Width / numberOfFrames, and y is the index modulo the row count times
        /// texture.Height / numberOfFrames; for a single-row 256x64 sheet of four 64-pixel frames,
        /// index 2 gives x = 2*64 = 128 and y = 0.
        /// </summary>
        public void Draw(Vector2 pos, SpriteBatch spriteBatch)
        {

            int textureRow = (int) (texture.Height/frameHeight); //Gives the spritesheet's number of rows
            int textureColumn = (int) (texture.Width/frameWidth); // # of columns


            Rectangle rect = new Rectangle(
                (int)((currentFrameIndex % textureColumn) * (texture.Width / numberOfFrames)),
                (int)((currentFrameIndex % textureRow) * (texture.Height / numberOfFrames)),
                (int)frameWidth, (int)frameHeight);

            spriteBatch.Draw(texture, pos, rect, Color.White);
        }

        /// <summary>
        /// The row is the fraction of frames passed times the row count, and x uses the width per
        /// frame in a row: with 8 frames in a 256x128 sheet of 64x64 frames, index 5 gives row
        /// floor(5/8*2) = 1, x = (5%4)*(256/(8/2)) = 64 and y = 64. No rotation and a zero origin
        /// are passed to SpriteBatch.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Vector2 position, Vector2 scale, SpriteEffects effects, Color colour, float depth)
        {
            // Returns without drawing when the sheet holds no whole frame, which also keeps
            // numberOfFrames nonzero where it is divided below.
            if (numberOfFrames == 0)
                return;

            int textureRow = (int)(texture.Height / frameHeight); //Gives the texture's number of rows
            int textureColumn = (int)(texture.Width / frameWidth); // # of columns

            int currentRow = (int)((double)currentFrameIndex / numberOfFrames * textureRow);

            Rectangle rect = new Rectangle(
                            (int)((currentFrameIndex % textureColumn) * (texture.Width / (numberOfFrames / textureRow))), // makes sure the animation start x values are right
                            (int)(currentRow * frameHeight),
                            (int)frameWidth, 
                            (int)frameHeight);

            spriteBatch.Draw(texture, position, rect, colour, 0f, Vector2.Zero, scale, effects, depth);
        }


        /// <summary>
        /// Uses the same source rectangle as the overload without rotation; since the origin is
        /// zero, rotation turns around the frame's top-left corner.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Vector2 position, Vector2 scale, SpriteEffects effects, Color colour, float rotation, float depth)
        {
            if (numberOfFrames == 0)
                return;

            int textureRow = (int)(texture.Height / frameHeight); //Gives the texture's number of rows
            int textureColumn = (int)(texture.Width / frameWidth); // # of columns

            int currentRow = (int)((double)currentFrameIndex / numberOfFrames * textureRow);

            Rectangle rect = new Rectangle(
                            (int)((currentFrameIndex % textureColumn) * (texture.Width / (numberOfFrames / textureRow))), // makes sure the animation start x values are right
                            (int)(currentRow * frameHeight),
                            (int)frameWidth,
                            (int)frameHeight);

            spriteBatch.Draw(texture, position, rect, colour, rotation, Vector2.Zero, scale, effects, depth);

        }

        /// <summary>
        /// Uses the same source rectangle, with the caller's origin as the pivot for rotation and
        /// scale and as the point placed at position.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Vector2 position, Vector2 origin, Vector2 scale, SpriteEffects effects, Color colour, float rotation, float depth)
        {
            if (numberOfFrames == 0)
                return;

            int textureRow = (int)(texture.Height / frameHeight); //Gives the texture's number of rows
            int textureColumn = (int)(texture.Width / frameWidth); // # of columns

            int currentRow = (int)((double)currentFrameIndex / numberOfFrames * textureRow);

            Rectangle rect = new Rectangle(
                            (int)((currentFrameIndex % textureColumn) * (texture.Width / (numberOfFrames / textureRow))), // makes sure the animation start x values are right
                            (int)(currentRow * frameHeight),
                            (int)frameWidth,
                            (int)frameHeight);

            spriteBatch.Draw(texture, position, rect, colour, rotation, origin, scale, effects, depth);

        }

        /// <summary>
        /// Draws frameIndex instead of currentFrameIndex and finds it the same way as Draw, leaving
        /// the animation's own index and timer untouched.
        /// </summary>
        public void DrawAtFrame(uint frameIndex, SpriteBatch spriteBatch, Vector2 position, Vector2 scale, SpriteEffects effects, Color colour, float depth)
        {
            if (numberOfFrames == 0)
                return;

            int textureRow = (int)(texture.Height / frameHeight); //Gives the texture's number of rows
            int textureColumn = (int)(texture.Width / frameWidth); // # of columns

            int currentRow = (int)((double)frameIndex / numberOfFrames * textureRow);

            Rectangle rect = new Rectangle(
                            (int)((frameIndex % textureColumn) * (texture.Width / (numberOfFrames / textureRow))), // makes sure the animation start x values are right
                            (int)(currentRow * frameHeight),
                            (int)frameWidth,
                            (int)frameHeight);

            spriteBatch.Draw(texture, position, rect, colour, 0, Vector2.Zero, scale, effects, depth);
        }

        /// <summary>
        /// Rotating variant of DrawAtFrame, which pivots on the frame's top-left corner.
        /// </summary>
        public void DrawAtFrame(uint frameIndex, SpriteBatch spriteBatch, Vector2 position, Vector2 scale, SpriteEffects effects, Color colour, float rotation ,float depth)
        {
            if (numberOfFrames == 0)
                return;

            int textureRow = (int)(texture.Height / frameHeight); //Gives the texture's number of rows
            int textureColumn = (int)(texture.Width / frameWidth); // # of columns

            int currentRow = (int)((double)frameIndex / numberOfFrames * textureRow);

            Rectangle rect = new Rectangle(
                            (int)((frameIndex % textureColumn) * (texture.Width / (numberOfFrames / textureRow))), // makes sure the animation start x values are right
                            (int)(currentRow * frameHeight),
                            (int)frameWidth,
                            (int)frameHeight);

            spriteBatch.Draw(texture, position, rect, colour, rotation, Vector2.Zero, scale, effects, depth);
        }

        /// <summary>
        /// Restarts at frame 0 and clears isFinished. isReversed and isLooping are kept, so a
        /// reversed animation then steps from 0 to the last frame.
        /// </summary>
        public void Reset()
        {
            currentFrameIndex = 0;
            isFinished = false;
            timeSinceLastFrame = 0f;
        }
    }
}
