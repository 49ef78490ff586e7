/*
 * Plays a one-row sprite strip frame by frame. Initialize stores the strip, frame size, timing and
 * scale. Update advances the frame from elapsed game time and recomputes both the source and
 * destination rectangles. Draw only uses the rectangles from the last Update, so Update must run
 * first. Frame 0 is shown whenever the caller reports no movement.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Teritori
{
    public class Animation
    {
        private Texture2D spriteStrip;
        private float scale;
        /// <summary>
        /// Milliseconds gathered since the last frame change; reset to 0 on each change, so any
        /// time past frameTime is dropped.
        /// </summary>
        private int elapsedTime;
        private int frameTime;
        private int frameCount;
        private int currentFrame;
        private Color color;
        private Rectangle sourceRect = new Rectangle();
        private Rectangle destinationRect = new Rectangle();
        public int FrameWidth;
        public int FrameHeight;
        public Boolean Active;
        public Boolean Looping;
        public Vector2 Position;


        public void Initialize(Texture2D texture, Vector2 position, int frameWidth, int frameHeight, int frameCount, int frametime, Color color, float scale, Boolean looping)
        {
            this.color = color;
            this.FrameWidth = frameWidth;
            this.FrameHeight = frameHeight;
            this.frameCount = frameCount;
            this.frameTime = frametime;
            this.scale = scale;
            this.Looping = looping;
            this.Position = position;
            this.spriteStrip = texture;

            elapsedTime = 0;
            currentFrame = 0;
            Active = true;
        }

        public void Update(GameTime gameTime, int movement)
        {
            if (Active == false)
            {
                return;
            }

            // The cast drops fractional milliseconds; at 16 ms per update and frameTime 100 the
            // frame changes on the seventh update, when 112 > 100.
            elapsedTime += (int)gameTime.ElapsedGameTime.TotalMilliseconds;

            if (elapsedTime > frameTime)
            {
                if (movement == 0)
                {
                    currentFrame = 0;
                }
                else
                {
                    currentFrame++;
                }

                // Wraps to 1, not 0, so frame 0 stays the standing frame; with frameCount 3 a
                // moving sprite shows 1, 2, 1, 2. A non-looping animation stops drawing once it
                // wraps.
                if (currentFrame == frameCount)
                {
                    currentFrame = 1;

                    if (Looping == false)
                    {
                        Active = false;
                    }
                }
                elapsedTime = 0;
            }



            // Frames sit side by side, so frame 2 of 42-pixel frames is read from x = 84. The box
            // is scaled and centred on Position: 222,30 at scale 1 gives a box starting at 201,9.
            sourceRect = new Rectangle(currentFrame * FrameWidth, 0, FrameWidth, FrameHeight);
            destinationRect = new Rectangle((int)Position.X - (int)(FrameWidth * scale) / 2,
            (int)Position.Y - (int)(FrameHeight * scale) / 2,
            (int)(FrameWidth * scale), (int)(FrameHeight * scale));
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (Active == true)
            {
                spriteBatch.Draw(spriteStrip, destinationRect, sourceRect, color);
            }
        }
    }
}
