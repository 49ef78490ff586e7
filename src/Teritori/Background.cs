/*
 * Scrolls one texture sideways as a row of repeated copies that wrap around, giving an endless
 * strip. Initialize loads the texture and lays the copies side by side, Update moves every copy by
 * speed pixels per call, and Draw paints them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Teritori
{
    class Background
    {
        private Texture2D texture;
        private Vector2[] positions;
        private int speed;

        public void Initialize(ContentManager content, string texturePath, int screenWidth, int speed)
        {
            texture = content.Load<Texture2D>(texturePath);

            this.speed = speed;

            // One copy per whole texture width plus one: an 800-wide screen and a 400-wide texture
            // give three copies at x 0, 400 and 800.
            positions = new Vector2[screenWidth / texture.Width + 1];
            for (int i = 0; i < positions.Length; i++)
            {
                positions[i] = new Vector2(i * texture.Width, 0);
            }
        }

        public void Update()
        {
            for (int i = 0; i < positions.Length; i++)
            {
                positions[i].X += speed;

                // Moving left, a copy a full width past the left edge jumps to the last slot;
                // moving right, a copy reaching the last slot jumps to -width.
                if (speed <= 0)
                {
                    if (positions[i].X <= -texture.Width)
                    {
                        positions[i].X = texture.Width * (positions.Length - 1);
                    }
                }
                else
                {
                    if (positions[i].X >= texture.Width * (positions.Length - 1))
                    {
                        positions[i].X = -texture.Width;
                    }
                }
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            for (int i = 0; i < positions.Length; i++)
            {
                spriteBatch.Draw(texture, positions[i], Color.White);
            }
        }
    }
}
