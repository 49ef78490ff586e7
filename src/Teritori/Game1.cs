/*
 * Runs the game as a state machine over gameState, which Update and Draw read each frame to run
 * the menu, tutorial, options, end screen or a match. LoadContent loads textures, sounds and music
 * and hands the tiles to the Field. The SetUp methods pick distinct random character ids, then
 * InitializePlayers builds the players at the board corners. In a match each active player moves
 * and Field.Check stamps its id on its cell. When no player can move the state turns to GameOver,
 * whose drawing clears the board.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input.Touch;

namespace Teritori
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        /// <summary>
        /// Public and static, so one value governs the whole game; Update and Draw read it every
        /// frame to choose what to run.
        /// </summary>
        public static GameState gameState;

        Menu gameMenu;
        Tutorial gameTutorial = new Tutorial();
        Options gameOptions = new Options();

        Field field = new Field();

        GraphicsDevice device;
        Texture2D board;
        Texture2D tile;
        Texture2D tile1;
        Texture2D tile2;
        Texture2D tile3;
        Texture2D tile4;
        Texture2D tile5;
        Texture2D tile6;

        int screenWidth;
        int screenHeight;

        //sounds
        SoundEffect tileTake;
        SoundEffect endMove;

        Song victoryMusic;
        Song drawMusic;
        SoundEffect selectPlayer;
        SoundEffect unselectPlayer;

        Song gameplayMusic;
        Song titlecardMusic;
        Song menuMusic;

        Song Winner;
        Song Tie;
        int endScreenFrame;

        public int pId;
        /// <summary>
        /// pId1 to pId4 hold the character id, 1 to 6, for player slots 0 to 3; that id indexes
        /// characterMove, the Field tile textures and winnerScreen.
        /// </summary>
        public int pId1;
        public int pId2;
        public int pId3;
        public int pId4;

        /// <summary>
        /// SPlayer is set by the SetUp methods and passed to each Player.Movement; the mute flags
        /// go by ref to Options.Update, which can change these fields directly.
        /// </summary>
        public Boolean SPlayer = false;
        public Boolean MusicMute = false;
        public Boolean SFXMute = false;

        public Player[] player = new Player[4];

        /// <summary>
        /// Which player slots take part; Update, UpdatePlayer and DrawGame skip inactive slots.
        /// </summary>
        public Boolean[] playerActive = new Boolean[4];

        KeyboardState currentKeyboardState;
        KeyboardState previousKeyboardState;

        GamePadState currentGamePadState;
        GamePadState previousGamePadState;

        /// <summary>
        /// Slots 1 to 6 hold one animation per character id; slot 0 is left empty because ids start
        /// at 1.
        /// </summary>
        Animation[] characterMove = new Animation[7];

        /// <summary>
        /// Index 0 is the draw screen and 1 to 6 one per character id.
        /// </summary>
        public Texture2D[] winnerScreen = new Texture2D[7];

        /// <summary>
        /// playerCharacter[i] is the character id of slot i, which Field.Check writes into the
        /// board.
        /// </summary>
        public int[] playerCharacter = new int[4];
        public int[] points = new int[4];

        Random rnd = new Random();

        private Texture2D mainBackground;
        private Background bgLayer1;
        private Background bgLayer2;

        private float playerMoveSpeed;

        public Game1()
            : base()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            playerMoveSpeed = 1.0f;
        }


        protected override void Initialize()
        {
            gameMenu = new Menu(this);

            //*****create player objects
            for (int i = 0; i <= 3; ++i)
            {
                // Slot i gets PlayerIndex i, so slot 0 is PlayerIndex.One.
                player[i] = new Player();
                player[i].playerIndex = (PlayerIndex)i;
            }
            // All four slots start active, each with arrow, WASD, number pad or IJKL keys and an
            // Id from 1 to 4; the SetUp methods later switch slots 2 and 3 on or off.
            playerActive[0] = true;
            player[0].upKey = Keys.Up;
            player[0].downKey = Keys.Down;
            player[0].leftKey = Keys.Left;
            player[0].rightKey = Keys.Right;
            player[0].Id = 1;

            playerActive[1] = true;
            player[1].upKey = Keys.W;
            player[1].downKey = Keys.S;
            player[1].leftKey = Keys.A;
            player[1].rightKey = Keys.D;
            player[1].Id = 2;

            playerActive[2] = true;
            player[2].upKey = Keys.NumPad8;
            player[2].downKey = Keys.NumPad2;
            player[2].leftKey = Keys.NumPad4;
            player[2].rightKey = Keys.NumPad6;
            player[2].Id = 3;

            playerActive[3] = true;
            player[3].upKey = Keys.I;
            player[3].downKey = Keys.K;
            player[3].leftKey = Keys.J;
            player[3].rightKey = Keys.L;
            player[3].Id = 4;

            bgLayer1 = new Background();
            bgLayer2 = new Background();

            // base.Initialize comes last because the framework calls LoadContent from it, and
            // LoadContent needs gameMenu and the Background objects created above.
            base.Initialize();
        }

        protected override void LoadContent()
        {
            gameMenu.LoadContent(this.Content);
            gameTutorial.LoadContent(this.Content);
            gameOptions.LoadContent(this.Content);

            spriteBatch = new SpriteBatch(GraphicsDevice);
            device = graphics.GraphicsDevice;

            board = Content.Load<Texture2D>("mainbackground");
            tile = Content.Load<Texture2D>("tile");
            // Character tiles load in id order, so tile1 to tile6 line up with the values Field
            // stores for ids 1 to 6.
            tile1 = Content.Load<Texture2D>("jobstile");
            tile2 = Content.Load<Texture2D>("dogtile");
            tile3 = Content.Load<Texture2D>("dragontile");
            tile4 = Content.Load<Texture2D>("gagatile");
            tile5 = Content.Load<Texture2D>("ninjatile");
            tile6 = Content.Load<Texture2D>("psytile");

            field.Initialize(tile, tile1, tile2, tile3, tile4, tile5, tile6);

            //*******sounds and music        
            gameplayMusic = Content.Load<Song>("maingame");
            menuMusic = Content.Load<Song>("menuscreen");
            titlecardMusic = Content.Load<Song>("titlescreen");
            victoryMusic = Content.Load<Song>("MUSICwinner");
            drawMusic = Content.Load<Song>("MUSICdraw");
            tileTake = Content.Load<SoundEffect>("SFX(conquered)1");
            endMove = Content.Load<SoundEffect>("SFX(outofmoves)");
            selectPlayer = Content.Load<SoundEffect>("SFX(select)");
            unselectPlayer = Content.Load<SoundEffect>("SFX(unselect)");
            Winner = Content.Load<Song>("MUSICwinner");
            Tie = Content.Load<Song>("MUSICdraw");

            screenWidth = device.PresentationParameters.BackBufferWidth;
            screenHeight = device.PresentationParameters.BackBufferHeight;

            //*****background additions
            bgLayer1.Initialize(Content, "bgLayer1", GraphicsDevice.Viewport.Width, -1);
            // Both layers scroll left, the second 2 pixels per update against 1 for the first, so
            // they move at different rates.
            bgLayer2.Initialize(Content, "bgLayer2", GraphicsDevice.Viewport.Width, -2);
            mainBackground = Content.Load<Texture2D>("mainbackground");
            // Title music starts once content is ready; PlayMusic sets it to repeat.
            PlayMusic(titlecardMusic);
            
            base.LoadContent();
        }

        private void InitializePlayers()
        {
            // Start positions for slots 0 to 3, which Field maps to cells 0,0, 9,9, 9,0 and 0,9.
            Vector2 playerposition = new Vector2(222, 30);
            Vector2 playerposition1 = new Vector2(600, 408);
            Vector2 playerposition2 = new Vector2(600, 30);
            Vector2 playerposition3 = new Vector2(222, 408);

            //*****player initial animation/visual

            Texture2D playermove = Content.Load<Texture2D>("jobmove");
            Texture2D playermove1 = Content.Load<Texture2D>("dogmove");
            Texture2D playermove2 = Content.Load<Texture2D>("dragonmove");
            Texture2D playermove3 = Content.Load<Texture2D>("gagamove");
            Texture2D playermove4 = Content.Load<Texture2D>("ninjamove");
            Texture2D playermove5 = Content.Load<Texture2D>("psymove");

            winnerScreen[0] = Content.Load<Texture2D>("winner-draw");
            winnerScreen[1] = Content.Load<Texture2D>("winner-jobs");
            winnerScreen[2] = Content.Load<Texture2D>("winner-dog");
            winnerScreen[3] = Content.Load<Texture2D>("winner-dragon");
            winnerScreen[4] = Content.Load<Texture2D>("winner-gaga");
            winnerScreen[5] = Content.Load<Texture2D>("winner-ninja");
            winnerScreen[6] = Content.Load<Texture2D>("winner-psy");

            //*****Animation movements
            for (int i = 1; i <= 6; ++i)
            {
                // New Animation objects on each setup, so a new match starts from frame 0 with no
                // time carried over.
                characterMove[i] = new Animation();
            }
            
            // Each uses 42-pixel frames, 3 frames, 100 ms per frame, no tint, scale 1 and looping,
            // so a moving character cycles frames 1 and 2.
            characterMove[1].Initialize(playermove, playerposition, 42, 42, 3, 100, Color.White, 1.0f, true);
            characterMove[2].Initialize(playermove1, playerposition1, 42, 42, 3, 100, Color.White, 1.0f, true);
            characterMove[3].Initialize(playermove2, playerposition2, 42, 42, 3, 100, Color.White, 1.0f, true);
            characterMove[4].Initialize(playermove3, playerposition3, 42, 42, 3, 100, Color.White, 1.0f, true);
            characterMove[5].Initialize(playermove4, playerposition2, 42, 42, 3, 100, Color.White, 1.0f, true);
            characterMove[6].Initialize(playermove5, playerposition1, 42, 42, 3, 100, Color.White, 1.0f, true);

            // Each active slot gets the animation of its chosen id, e.g. pId1 = 4 gives slot 0
            // characterMove[4], and the id is kept for Field.Check.
            if (playerActive[0] == true)
            {
                player[0].Initialize(characterMove[pId1], playerposition, field);
                playerCharacter[0] = pId1;
            }
            if (playerActive[1] == true)
            {
                player[1].Initialize(characterMove[pId2], playerposition1, field);
                playerCharacter[1] = pId2;
            }
            if (playerActive[2] == true)
            {
                player[2].Initialize(characterMove[pId3], playerposition2, field);
                playerCharacter[2] = pId3;
            }
            if (playerActive[3] == true)
            {
                player[3].Initialize(characterMove[pId4], playerposition3, field);
                playerCharacter[3] = pId4;
            }

            // Points are cleared for all four slots, active or not.
            for (int i = 0; i < 4; ++i)
            {
                player[i].ClearPoint(i);
            }

        }

        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Any exception from MediaPlayer is caught and ignored, so music that cannot play leaves
        /// the game running.
        /// </summary>
        public void PlayMusic(Song song)
        {
            try
            {
                MediaPlayer.Play(song);
                MediaPlayer.IsRepeating = true;
            }
            catch { }

        }

        /// <summary>
        /// Single-player setup: slots 2 and 3 on, SPlayer set, four distinct ids. First draws for
        /// pId1 to pId3 use Next(1, 7), giving 1 to 6; every redraw and pId4's first draw use
        /// Next(1, 6), giving 1 to 5. Each id is redrawn until it differs from the earlier ones:
        /// pId1 3 and pId2 3 redraws pId2 until it is not 3.
        /// </summary>
        public void SetUpSingleRandomPlayer()
        {
            playerActive[2] = true;
            playerActive[3] = true;
            SPlayer = true;
            pId1 = rnd.Next(1, 7);
            if (pId1 == 7)
            {
                pId1 = 6;
            }

            pId2 = rnd.Next(1, 7);
            if (pId2 == 7)
            {
                pId2 = 6;
            }
            if (pId2 == pId1)
            {
                while (pId2 == pId1)
                {
                    pId2 = rnd.Next(1, 6);
                }
            }

            pId3 = rnd.Next(1, 7);
            if (pId3 == 7)
            {
                pId3 = 6;
            }
            if (pId3 == pId1 || pId3 == pId2)
            {
                do
                {
                    pId3 = rnd.Next(1, 6);
                }
                while (pId3 == pId1 || pId3 == pId2);
            }

            pId4 = rnd.Next(1, 6);
            if (pId4 == 7)
            {
                pId4 = 6;
            }
            // Whichever branch redraws pId4, its loop runs until pId4 matches none of the other
            // three, so all four ids end distinct.
            if (pId4 == pId1 || pId4 == pId2)
            {
                do
                {
                    pId4 = rnd.Next(1, 6);
                }
                while (pId4 == pId1 || pId4 == pId2 || pId4 == pId3);
            }
            else if (pId4 == pId3)
            {
                do
                {
                    pId4 = rnd.Next(1, 6);
                }
                while (pId4 == pId1 || pId4 == pId2 || pId4 == pId3);
            }
            InitializePlayers();
        }

        /// <summary>
        /// Two-player setup: only pId1 and pId2 are drawn, distinct as above, and slots 2 and 3 are
        /// switched off before the players are built.
        /// </summary>
        public void SetUp2RandomPlayers()
        {
            SPlayer = false;
            pId1 = rnd.Next(1, 7);
            if (pId1 == 7)
            {
                pId1 = 6;
            }

            pId2 = rnd.Next(1, 7);
            if (pId2 == 7)
            {
                pId2 = 6;
            }
            if (pId2 == pId1)
            {
                while (pId2 == pId1)
                {
                    pId2 = rnd.Next(1, 6);
                }
            }

            playerActive[2] = false;
            playerActive[3] = false;

            InitializePlayers();
        }

        /// <summary>
        /// Three-player setup: slot 2 on, slot 3 off, and three distinct ids.
        /// </summary>
        public void SetUp3RandomPlayers()
        {
            playerActive[2] = true;
            SPlayer = false;
            pId1 = rnd.Next(1, 7);
            if (pId1 == 7)
            {
                pId1 = 6;
            }

            pId2 = rnd.Next(1, 7);
            if (pId2 == 7)
            {
                pId2 = 6;
            }
            if (pId2 == pId1)
            {
                while (pId2 == pId1)
                {
                    pId2 = rnd.Next(1, 6);
                }
            }

            pId3 = rnd.Next(1, 7);
            if (pId3 == 7)
            {
                pId3 = 6;
            }
            if (pId3 == pId1 || pId3 == pId2)
            {
                do
                {
                    pId3 = rnd.Next(1, 6);
                }
                while (pId3 == pId1 || pId3 == pId2);
            }

            playerActive[3] = false;

            InitializePlayers();
        }

        /// <summary>
        /// Four-player setup: like the single-player one but with SPlayer false and pId4's first
        /// draw from 1 to 6.
        /// </summary>
        public void SetUp4RandomPlayers()
        {
            playerActive[2] = true;
            playerActive[3] = true;
            SPlayer = false;
            pId1 = rnd.Next(1, 7);
            if (pId1 == 7)
            {
                pId1 = 6;
            }

            pId2 = rnd.Next(1, 7);
            if (pId2 == 7)
            {
                pId2 = 6;
            }
            if (pId2 == pId1)
            {
                while (pId2 == pId1)
                {
                    pId2 = rnd.Next(1, 6);
                }
            }

            pId3 = rnd.Next(1, 7);
            if (pId3 == 7)
            {
                pId3 = 6;
            }
            if (pId3 == pId1 || pId3 == pId2)
            {
                do
                {
                    pId3 = rnd.Next(1, 6);
                }
                while (pId3 == pId1 || pId3 == pId2);
            }

            pId4 = rnd.Next(1, 7);
            if (pId4 == 7)
            {
                pId4 = 6;
            }
            if (pId4 == pId1 || pId4 == pId2)
            {
                do
                {
                    pId4 = rnd.Next(1, 6);
                }
                while (pId4 == pId1 || pId4 == pId2 || pId4 == pId3);
            }
            else if (pId4 == pId3)
            {
                do
                {
                    pId4 = rnd.Next(1, 6);
                }
                while (pId4 == pId1 || pId4 == pId2 || pId4 == pId3);
            }
            InitializePlayers();
        }

        protected override void Update(GameTime gameTime)
        {
            // Background layers scroll in every state, not only during a match.
            bgLayer1.Update();
            bgLayer2.Update();

            // Allows the game to exit
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed || gameState == GameState.ExitGame)
            {
                // Exits on the first pad's Back button or when gameState is ExitGame.
                this.Exit();
            }

            if (gameState == GameState.Menu)
            {
                gameMenu.Update(Keyboard.GetState(), selectPlayer, unselectPlayer, titlecardMusic, gameplayMusic);
            }

            else if (gameState == GameState.Tutorial)
            {
                gameTutorial.Update(Keyboard.GetState(), unselectPlayer);
            }

            else if (gameState == GameState.Options)
            {
                gameOptions.Update(Keyboard.GetState(), unselectPlayer, selectPlayer, ref MusicMute, ref SFXMute);
            }

            else if (gameState == GameState.GameOver)
            {
                gameMenu.UpdateEndScreen(Keyboard.GetState(), unselectPlayer, titlecardMusic, endScreenFrame ,Winner, Tie);
                // endScreenFrame counts updates since the match ended; UpdatePlayer set it to 0 on
                // the switch, and the end screen gets the count before it is raised.
                endScreenFrame += 1;
            }

            else if (gameState == GameState.Game)
            {
                // Players move first and only then are cells stamped, so each stamp uses the
                // position reached this update.
                UpdatePlayer(gameTime);

                for (int i = 0; i <= 3; ++i)
                {
                    if (playerActive[i] == true)
                    {
                        field.Check(player[i], playerCharacter[i], points[i]);
                    }
                }
            }

            base.Update(gameTime);
        }

        private void UpdatePlayer(GameTime gameTime)
        {
            // Turns true if at least one active player reports canMove after moving; with no
            // active player it stays false and the match ends at once.
            Boolean anyCanMove = false;

            for (int i = 0; i <= 3; ++i)
            {
                if (playerActive[i] == true)
                {
                    player[i].Update(gameTime);
                    // canMove is read right after Movement, so it reflects this update's move.
                    player[i].Movement(i, tileTake, SPlayer);
                    anyCanMove = anyCanMove || player[i].canMove;
                }
            }

            if (anyCanMove == false)
            {
                // Ending the match: the end-screen counter restarts, gameplay music stops, and the
                // next Update runs the GameOver branch.
                endScreenFrame = 0;
                MediaPlayer.Stop();
                gameState = GameState.GameOver;
            }
        }

        protected override void Draw(GameTime gameTime)
        {
            if (gameState == GameState.Menu)
            {
                gameMenu.DrawMenu(spriteBatch, screenWidth, screenHeight);
            }

            if (gameState == GameState.Tutorial)
            {
                gameTutorial.DrawTutorial(spriteBatch, screenWidth, screenHeight);
            }

            if (gameState == GameState.Options)
            {
                gameOptions.DrawOptions(spriteBatch, screenWidth, screenHeight);
            }

            // The board is wiped on every end-screen frame, so the next match starts with all
            // cells unclaimed; the return skips the Game check below.
            if (gameState == GameState.GameOver)
            {
                gameMenu.DrawEndScreen(spriteBatch, screenWidth, screenHeight, victoryMusic, drawMusic);
                field.Clear(spriteBatch);
                return;
            }

            if (gameState == GameState.Game)
            {
                DrawGame(gameTime);
            }

        }

        protected void DrawGame(GameTime gameTime)
        {
            // Draw order sets layering: background, the two scrolling layers, the board, then the
            // players on top, all in one Begin/End batch.
            GraphicsDevice.Clear(Color.CornflowerBlue);

            spriteBatch.Begin();
            spriteBatch.Draw(mainBackground, Vector2.Zero, Color.White);

            //***draws background parallax layers
            bgLayer1.Draw(spriteBatch);
            bgLayer2.Draw(spriteBatch);

            field.Draw(spriteBatch);

            for (int i = 0; i <= 3; ++i)
            {
                if (playerActive[i] == true)
                {
                    player[i].Draw(spriteBatch);
                }
            }
            base.Draw(gameTime);
            spriteBatch.End();
        }
    }
}
