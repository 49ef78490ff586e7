/*
 * Holds one player's position, score and controls, and moves the player one 42-pixel tile at a
 * time over a bounded board. Movement is called each frame and starts a step only into a
 * neighbouring tile that field.MoveBlock reports as free. The direction comes from the keyboard or
 * gamepad, or is random for computer-controlled players in single-player mode. A started step runs
 * 21 frames at 2 pixels and adds a point when it begins. Update passes position and movement to
 * the animation, and Draw renders it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;

namespace Teritori
{
    public class Player
    {        
        Animation PlayerAnimation = new Animation();
        public int Id = 1;        
        Random rnd = new Random();
        public Field field = new Field();
        private float playerMoveSpeed = 2.0f;
        /// <summary>
        /// Point counters indexed by the playerNumber passed to Movement, so that number must be 0
        /// to 3. points holds the total.
        /// </summary>
        public int[] point = new int[4];
       
        public Vector2 Position; 
        /// <summary>
        /// Current step direction: 0 none, 1 left, 2 right, 3 up, 4 down.
        /// </summary>
        public int movement;
        /// <summary>
        /// Counts frames since the step started and stops counting at 21, when the step ends.
        /// </summary>
        public int movementCount;
        public bool canMove = true;

        KeyboardState currentKeyboardState;
        GamePadState currentGamePadState;

        public PlayerIndex playerIndex;

        //KEY ASSIGNMENTS FOR EACH PLAYER.
        public Keys upKey;
        public Keys downKey;
        public Keys leftKey;
        public Keys rightKey;

        //////SETTS SPILLEREN AKTIV/INAKTIV, om spilleren har tilhørende ID eller ikke:
        public bool Active;

        public int Width
        {
            get { return PlayerAnimation.FrameWidth; }
        }

        public int Height
        {
            get { return PlayerAnimation.FrameHeight; }
        }

        /// <summary>
        /// playerNumber selects the point slot. With SPlayer set, it also decides whether the
        /// player is human (0) or moves randomly (1 to 3). tileTake plays at half volume when a
        /// step starts.
        /// </summary>
        public void Movement(int playerNumber, SoundEffect tileTake, bool SPlayer)
        {
            //leser av knappene for keyboard og xbox control
            currentKeyboardState = Keyboard.GetState();
            currentGamePadState = GamePad.GetState(playerIndex);

            // canMove is true when at least one of the four neighbouring tiles, 42 pixels away, is
            // not blocked.
            canMove = !field.MoveBlock(Position.X - 42, Position.Y) || !field.MoveBlock(Position.X + 42, Position.Y) || !field.MoveBlock(Position.X, Position.Y - 42) || !field.MoveBlock(Position.X, Position.Y + 42);

            if (!SPlayer || playerNumber == 0)
            {
                if (canMove)
                {
                    // Thumbstick input moves the player directly by stick value times speed,
                    // outside the tile steps and their counter.
                    Position.X += currentGamePadState.ThumbSticks.Left.X * playerMoveSpeed;
                    Position.Y -= currentGamePadState.ThumbSticks.Left.Y * playerMoveSpeed;
                    // A new step can start only when the player is idle. All four directions are
                    // checked in turn, so if several are held the last free one wins: with left
                    // and down both held and free, down (4) wins. The sound plays once per
                    // accepted direction.
                    if (movement == 0)
                    {
                        if (currentKeyboardState.IsKeyDown(leftKey) || currentGamePadState.DPad.Left == ButtonState.Pressed)
                        {
                            if(field.MoveBlock(Position.X - 42, Position.Y) == false)
                            {
                                
                                movement = 1;
                                movementCount = 0;
                                tileTake.Play(0.5f,0.0f,0.0f);
                            }
                        }
                        if (currentKeyboardState.IsKeyDown(rightKey) || currentGamePadState.DPad.Right == ButtonState.Pressed)
                        {
                            if (field.MoveBlock(Position.X + 42, Position.Y) == false)
                            {
                               
                                movement = 2;
                                movementCount = 0;
                                tileTake.Play(0.5f, 0.0f, 0.0f);
                            }
                        }

                        if (currentKeyboardState.IsKeyDown(upKey) || currentGamePadState.DPad.Up == ButtonState.Pressed)
                        {
                            if (field.MoveBlock(Position.X, Position.Y - 42) == false)
                            {
                                
                                movement = 3;
                                movementCount = 0;
                                tileTake.Play(0.5f, 0.0f, 0.0f);
                            }
                        }
                        if (currentKeyboardState.IsKeyDown(downKey) || currentGamePadState.DPad.Down == ButtonState.Pressed)
                        {
                            if (field.MoveBlock(Position.X, Position.Y + 42) == false)
                            {
                               
                                movement = 4;
                                movementCount = 0;
                                tileTake.Play(0.5f, 0.0f, 0.0f);
                            }
                        }
                    }
                }
            }
            else if (SPlayer)
            {
                
                if (playerNumber == 1 || playerNumber == 2 || playerNumber == 3)
                {
                    if (movement == 0)
                    {
                        // Next(1, 5) returns 1 to 4 because its upper bound is exclusive.
                        movement = rnd.Next(1,5);
                        if (movement == 5)
                        {
                            movement = 4;
                        }
                        
                        // The random direction is stored before the neighbour check, and the check
                        // only decides whether the counter resets and the sound plays.
                        if(movement == 1)
                        {
                            if (field.MoveBlock(Position.X - 42, Position.Y) == false)
                            {
                               
                                movement = 1;
                                movementCount = 0;
                                tileTake.Play(0.5f, 0.0f, 0.0f);
                            }
                        }
                        if (movement == 2)
                        {
                            if (field.MoveBlock(Position.X + 42, Position.Y) == false)
                            {
                              
                                movement = 2;
                                movementCount = 0;
                                tileTake.Play(0.5f, 0.0f, 0.0f);
                            }
                        }

                        if (movement == 3)
                        {
                            if (field.MoveBlock(Position.X, Position.Y - 42) == false)
                            {
                               
                                movement = 3;
                                movementCount = 0;
                                tileTake.Play(0.5f, 0.0f, 0.0f);
                            }
                        }
                        if (movement == 4)
                        {
                            if (field.MoveBlock(Position.X, Position.Y + 42) == false)
                            {
                                
                                movement = 4;
                                movementCount = 0;
                                tileTake.Play(0.5f, 0.0f, 0.0f);
                            }
                        }
                    }
                }
            }

           
            // On the frame a step starts, the counter goes from 0 to 1, a point is awarded and the
            // player moves 2 pixels. Movement continues while the counter climbs to 21, which
            // gives 21 frames of 2 pixels, or 42 pixels: one tile. On the next frame the count is
            // 21 and the step clears.
            if (movementCount == 21)
            {
                movement = 0;
                
            }
            else
            {
                movementCount++;
            }
            if (movementCount == 1)
            {
                points++;
                point[playerNumber]++;
                
            }
           
            if (movement == 1)
            {
                Position.X -= playerMoveSpeed;
            }
            else if (movement == 2)
            {
                Position.X += playerMoveSpeed;
            }
            else if (movement == 3)
            {
                Position.Y -= playerMoveSpeed;
            }
            else if (movement == 4)
            {
                Position.Y += playerMoveSpeed;
            }

            // The board spans X 222..600 and Y 30..408. Each range is 378 pixels, or nine tiles,
            // giving ten positions per axis. Hitting a bound snaps the player to it and ends the
            // step.
            if (Position.X > 600)
            {
                Position.X = 600;
                movement = 0;
            }
            if (Position.X < 222)
            {
                Position.X = 222;
                movement = 0;
            }
            if (Position.Y > 408)
            {
                Position.Y = 408;
                movement = 0;
            }
            if (Position.Y < 30)
            {
                Position.Y = 30;
                movement = 0;
            }
        }

        public void ClearPoints()
        {
            for (int i = 0; i <= 3; i++)
            {
                point[i] = 0;
                points = 0;
            }
        }

        /// <summary>
        /// Zeroes slot i and the whole total, not only slot i's share of it.
        /// </summary>
        public void ClearPoint(int i)
        {
            point[i] = 0;
            points = 0;
        }

        /// <summary>
        /// Places the player, clears the step state, marks the player active and points it at the
        /// field used for move checks.
        /// </summary>
        public void Initialize(Animation animation, Vector2 position, Field field)
        {
            PlayerAnimation = animation;
            Position = position;
            movement = 0;
            movementCount = 0;
            Active = true;
            Health = 1;
            this.field = field;
        }

        /// <summary>
        /// Each frame, copies the position to the animation and passes movement to its Update.
        /// Calling this after Movement keeps the drawn frame in step with the new position.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            PlayerAnimation.Position = Position;
            PlayerAnimation.Update(gameTime, movement);
        }
        public void Draw(SpriteBatch spriteBatch)
        {
            PlayerAnimation.Draw(spriteBatch);
        }

        public int Health;
        public int points;
    }
}
