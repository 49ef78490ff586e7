/*
 * Keeps a 10 by 10 board of claimed cells and maps pixel positions onto it. Each cell holds 0 for
 * unclaimed or a character id from 1 to 6. Check stamps the cell under a player with its id, and
 * MoveBlock reports whether a position is off the board or already claimed. Draw paints the base
 * tile with the matching character tile on top, and Clear resets every cell to 0.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Teritori
{
    public class Field
    {
        public Texture2D tile;
        public Texture2D tile1;
        public Texture2D tile2;
        public Texture2D tile3;
        public Texture2D tile4;
        public Texture2D tile5;
        public Texture2D tile6;
        Animation FieldAnimation = new Animation();
        /// <summary>
        /// Indexed [column, row]; the values 1 to 6 select tile1 to tile6 in Draw.
        /// </summary>
        int[,] tileVisit = new int[10, 10];

        public void Initialize(Texture2D texture, Texture2D texture1, Texture2D texture2, 
            Texture2D texture3, Texture2D texture4, Texture2D texture5, Texture2D texture6)
        {
            tile = texture;
            tile1 = texture1;
            tile2 = texture2;
            tile3 = texture3;
            tile4 = texture4;
            tile5 = texture5;
            tile6 = texture6;
        }

        public void Check(Player player, int playerCharacter, int points)
        {
            // Cell is (X - 181) / 42 and (Y - 9) / 42, truncated: X 222 gives column 0 and X 600
            // gives 9; Y 30 gives row 0 and Y 408 gives 9.
            int w = (int)((player.Position.X + 42 - 21 - 202) / 42);
            int h = (int)((player.Position.Y + 42 - 21 - 30) / 42);

            tileVisit[w, h] = playerCharacter;
        }

        public Boolean MoveBlock(float x, float y)
        {
            int w = (int)((x + 42 - 21 - 202) / 42);
            int h = (int)((y + 42 - 21 - 30) / 42);

            // Positions outside the ten columns or rows count as blocked, the same as a claimed
            // cell.
            if (w < 0 || h < 0 || w > 9 || h > 9)
            {
                return true;
            }

            if (tileVisit[w, h] != 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            int x = 0;
            int y = 0 + 30;

            for (int i = 0; i < 10; ++i)
            {
                // Each row restarts at 160 and adds 42 before drawing, so columns sit at x 202,
                // 244 and on up to 580, and rows at y 30 up to 408.
                x = 82 + 81 - 3;

                for (int b = 0; b < 10; ++b)
                {
                    x += 42;

                    spriteBatch.Draw(tile, new Rectangle(x, y, 42, 42), Color.White);

                    // The base tile is drawn first and the claimed tile over it, so a 0 cell shows
                    // only the base.
                    if (tileVisit[b, i] == 1)
                    {
                        spriteBatch.Draw(tile1, new Rectangle(x, y, 42, 42), Color.White);
                    }

                    else if (tileVisit[b, i] == 2)
                    {
                        spriteBatch.Draw(tile2, new Rectangle(x, y, 42, 42), Color.White);
                    }

                    else if (tileVisit[b, i] == 3)
                    {
                        spriteBatch.Draw(tile3, new Rectangle(x, y, 42, 42), Color.White);
                    }

                    else if (tileVisit[b, i] == 4)
                    {
                        spriteBatch.Draw(tile4, new Rectangle(x, y, 42, 42), Color.White);
                    }

                    else if (tileVisit[b, i] == 5)
                    {
                        spriteBatch.Draw(tile5, new Rectangle(x, y, 42, 42), Color.White);
                    }

                    else if (tileVisit[b, i] == 6)
                    {
                        spriteBatch.Draw(tile6, new Rectangle(x, y, 42, 42), Color.White);
                    }
                }

                y += 42;
            }
        }

        public void Clear(SpriteBatch spriteBatch)
        {
            for (int i = 0; i < 10; ++i)
            {
                for (int b = 0; b < 10; ++b)
                {
                    tileVisit[b, i] = 0;
                }
            }
        }
    }
}
