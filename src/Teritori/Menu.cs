/*
 * Drives the title menu and the end-of-match screen from keyboard input polled once per frame.
 * Update moves a clamped cursor over seven fixed entries. When the space bar is released, it
 * starts a game with one to four players, opens the tutorial or options, or requests exit by
 * writing Game1.gameState. DrawEndScreen picks the winner from the game's player arrays and stores
 * it in winnerCharacter. UpdateEndScreen then reads that field to choose the winner or draw song
 * on its first frame. keyPressed and isSpaceBarPressed are shared by both update methods.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Collections.Generic;

namespace Teritori
{
    public class Menu
    {
        /// <summary>
        /// Entry order matters: Update maps cursor positions 0 to 6 onto actions by index, so
        /// reordering entries changes what each one triggers.
        /// </summary>
        List<string> MenuItems;
        int iterator;
        Texture2D menubg;
        Game1 game;
        /// <summary>
        /// Set by DrawEndScreen to the winning player's character number, or to 0 for a draw. It
        /// also indexes game.winnerScreen.
        /// </summary>
        int winnerCharacter;
        /// <summary>
        /// True while the space bar is held. Actions fire on its release, so one press triggers one
        /// action.
        /// </summary>
        bool isSpaceBarPressed = false;

        public string InfoText { get; set; }
        public string Title { get; set; }

        SpriteFont menufont;

        /// <summary>
        /// Holds the last arrow key acted on. While that key stays held, Update returns early, so
        /// the cursor moves one entry per press rather than one per frame.
        /// </summary>
        Keys keyPressed;

        /// <summary>
        /// Writes are clamped to 0..MenuItems.Count-1, so Iterator++ on the last entry or
        /// Iterator-- on the first leaves the cursor in place. With seven entries, setting 9 stores
        /// 6 and setting -1 stores 0.
        /// </summary>
        public int Iterator 
        {
            get
            {
                return iterator;
            }

            set
            {
                iterator = value;
                if(iterator > MenuItems.Count-1)
                {
                    iterator = MenuItems.Count-1;
                }
                if(iterator < 0)
                {
                    iterator = 0;
                }
            }
        }

        public Menu(Game1 game)
        {
            this.game = game;
            MenuItems = new List<string>();
            Title = " ";
            MenuItems.Add("1 PLAYER");
            MenuItems.Add("2 PLAYERS");
            MenuItems.Add("3 PLAYERS");
            MenuItems.Add("4 PLAYERS");
            MenuItems.Add("HOW TO PLAY");
            MenuItems.Add("OPTIONS");
            MenuItems.Add("EXIT");
            Iterator = 0;
            InfoText = string.Empty;
        }

        public void LoadContent(ContentManager content)
        {
            menubg = content.Load<Texture2D>("startpage");
            menufont = content.Load<SpriteFont>("menufont");          
        }

        public int GetNumberOfOptions()
        {
            return MenuItems.Count;
        }

        public string GetItem(int index)
        {
            return MenuItems[index];
        }

        /// <summary>
        /// Arrow and space states come from input, while the held-key check reads
        /// Keyboard.GetState() directly.
        /// </summary>
        public void Update(KeyboardState input, SoundEffect selectPlayer, SoundEffect unselectPlayer, Song menuMusic, Song gameplayMusic)
        {
            KeyboardState keyboard = Keyboard.GetState();
            if (keyboard.IsKeyUp(keyPressed))
                keyPressed = Keys.None;

            // While the last arrow is still held, the whole frame is skipped, including the space
            // bar check.
            if (keyboard.IsKeyDown(keyPressed))
                return;

            // Down is checked first, so holding both arrows moves the cursor down.
            if(input.IsKeyDown(Keys.Down))
            {
                keyPressed = Keys.Down;
                Iterator++;
            }
            else if(input.IsKeyDown(Keys.Up))
            {
                keyPressed = Keys.Up;
                Iterator--;
            }

            // Confirming takes two phases: the frame with space down only sets the flag, and the
            // action runs on the first later frame where space is up.
            if (isSpaceBarPressed)
            {
                if (input.IsKeyUp(Keys.Space))
                {
                    isSpaceBarPressed = false;                    
                    // Entries 0 to 3 call the matching SetUp method for one to four players,
                    // switch to gameplay music and enter the Game state.
                    if (Iterator == 0)
                    {                      
                        unselectPlayer.Play();
                        game.SetUpSingleRandomPlayer();                        
                        game.PlayMusic(gameplayMusic);
                        Game1.gameState = GameState.Game;
                    }
                    else if (Iterator == 1)
                    {
                        unselectPlayer.Play();
                        game.SetUp2RandomPlayers();
                        game.PlayMusic(gameplayMusic);
                        Game1.gameState = GameState.Game;
                    }
                    else if (Iterator == 2)
                    {
                        unselectPlayer.Play();
                        game.SetUp3RandomPlayers();
                        game.PlayMusic(gameplayMusic);
                        Game1.gameState = GameState.Game;
                    }
                    else if (Iterator == 3)
                    {
                        unselectPlayer.Play();
                        game.SetUp4RandomPlayers();
                        game.PlayMusic(gameplayMusic);
                        Game1.gameState = GameState.Game;
                    }
                    else if(Iterator == 4)
                    {
                        unselectPlayer.Play();
                        Game1.gameState = GameState.Tutorial;                        
                    }
                    else if (Iterator == 5)
                    {
                        unselectPlayer.Play();
                        Game1.gameState = GameState.Options;
                    }
                    else if (Iterator == 6)
                    {
                        selectPlayer.Play();
                        Game1.gameState = GameState.ExitGame;
                    }
                    // After every confirm the cursor returns to the first entry, so the menu
                    // reopens on 1 PLAYER.
                    Iterator = 0;
                }
            }
            else
                if (input.IsKeyDown(Keys.Space))
                    isSpaceBarPressed = true;
        }

        public void DrawMenu(SpriteBatch batch, int screenWidth, int screenHeight)
        {           
            batch.Begin();
            batch.Draw(menubg, new Rectangle(0, 0, screenWidth, screenHeight), Color.White);

            // To center the text, x is half the screen width minus half the measured text width.
            // For an 800-pixel screen and 200-pixel text, x = 400 - 100 = 300.
            batch.DrawString(menufont, Title, new Vector2(screenWidth / 2 - menufont.MeasureString(Title).X / 2 , 50), Color.White);

            // Entries start at y 250 and step 28 pixels, so the seventh entry sits at 250 + 6*28 =
            // 418 and the cursor's entry is drawn in red.
            int initItemYPos = 250;
            for (int i = 0; i < GetNumberOfOptions(); i++)
            {
                Color color = Color.White;
                if (i == Iterator)
                {
                    color = Color.Red;
                }
                //DrawString, lag som blir sentrert på skjermen
                batch.DrawString(menufont, GetItem(i), new Vector2(screenWidth/2 - menufont.MeasureString(GetItem(i)).X/2, initItemYPos), color);
                initItemYPos += 28;
            }
            batch.End();
        }

        /// <summary>
        /// endScreenFrame 0 marks the first frame, when the result song starts once without
        /// repeating. Releasing space stops it and returns to the menu with the title song.
        /// </summary>
        public void UpdateEndScreen(KeyboardState input, SoundEffect unselectPlayer, Song titlecardMusic, int endScreenFrame, Song Winner, Song Draw)
        {
            KeyboardState keyboard = Keyboard.GetState();
            if (keyboard.IsKeyUp(keyPressed))
                keyPressed = Keys.None;

            if (keyboard.IsKeyDown(keyPressed))
                return;

            if(endScreenFrame==0)
            {
                // winnerCharacter holds the value left by the latest DrawEndScreen call. Nonzero
                // plays the winner song and zero plays the draw song.
                if (winnerCharacter != 0)
                {
                    game.PlayMusic(Winner);
                    MediaPlayer.IsRepeating = false;
                }
                    
                if (winnerCharacter == 0)
                {
                    game.PlayMusic(Draw);
                    MediaPlayer.IsRepeating = false;
                }                   
            }

            if(isSpaceBarPressed)
            {
                if(input.IsKeyUp(Keys.Space))
                {
                    isSpaceBarPressed = false;
                    MediaPlayer.Stop();
                    unselectPlayer.Play();
                    Game1.gameState = GameState.Menu;
                    game.PlayMusic(titlecardMusic);
                }
            }
            else
                if (input.IsKeyDown(Keys.Space))
                    isSpaceBarPressed = true;
        }

        /// <summary>
        /// Recomputes the winner on every draw, then shows the matching image and result text.
        /// </summary>
        public void DrawEndScreen(SpriteBatch batch, int screenWidth, int screenHeight, Song victoryMusic, Song drawMusic)
        {
            Player winner;
            winner = game.player[0];
            winnerCharacter = game.playerCharacter[0];
            string continueText;
            
            // Scanning starts from player 0 and counts only active players after it. A higher
            // score takes the lead, while an equal score marks a draw (winnerCharacter 0) until a
            // later player beats it. With scores 5, 5, 7, player 1 ties and player 2 then wins
            // with 7. With 3, 5, 5, player 1 leads and player 2 ties, so the result is a draw.
            for(int p=1; p<game.player.Length; p++)
            {
                if (game.playerActive[p])
                {
                    if (game.player[p].points > winner.points)
                    {
                        winner = game.player[p];
                        winnerCharacter = game.playerCharacter[p];
                    }
                    else if (game.player[p].points == winner.points)
                    {
                        winner = game.player[p];
                        winnerCharacter = 0;
                    }
                    
                }
            }

          
            batch.Begin();
            // Index 0 of winnerScreen is the draw image; other indexes follow the winner's
            // character number.
            batch.Draw(game.winnerScreen[winnerCharacter], new Rectangle(0, 0, screenWidth, screenHeight), Color.White);
            ////--SPILLER VUNNET?
            if (winnerCharacter == 0)
            {
                InfoText = "IT'S A DRAW";
            }
            else
            {
                // Uses the winner's Id, not its array index.
                InfoText = "PLAYER " + winner.Id.ToString() + " IS VICTORIOUS";
            }
                
                // The result line is centered at y 284, with the continue prompt below it at y
                // 400.
                batch.DrawString(menufont, InfoText, new Vector2(screenWidth / 2 - menufont.MeasureString(InfoText).X / 2,284 ), Color.White);

            continueText = "HIT SPACE BAR TO CONTINUE";
            batch.DrawString(menufont, continueText, new Vector2(screenWidth / 2 - menufont.MeasureString(continueText).X / 2, 400), Color.White);           
            batch.End();
        }
    }
}
