/*
 * Runs a Game1 through its menu, options, player modes and end screen by feeding key presses and
 * stepping frames, then checks game state, positions, points, music and sound. GameFixture owns
 * one game and one worker thread, and every test sends its steps there through Do. The helpers
 * Press, Choose and EndGame all touch the shared game and the static Game1.gameState, so they must
 * run inside Do. Each test that starts a game ends it with EndGame or a Space on the end screen,
 * so the next test starts from the menu. The Field test builds its own Field and needs no fixture.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Teritori.Tests
{
    // One Game1 for the whole run, made as Program makes it and driven frame by frame with
    // RunOneFrame, all on one thread (its GL context lives there). Keys are put into the
    // list that MonoGame's Keyboard.GetState reads, as SDL would on a key press.
    public class GameFixture : IDisposable
    {
        /// <summary>
        /// Queue of steps for the single worker thread; Dispose's CompleteAdding ends its foreach
        /// so the thread can exit.
        /// </summary>
        readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        public Game1 Game;
        public MediaState StateAtStart;
        public string SongAtStart;

        public GameFixture()
        {
            // The thread drains the queue in order, so steps from one Do never interleave with
            // another's.
            new Thread(() => { foreach (Action action in work.GetConsumingEnumerable()) action(); }).Start();
            Do(() =>
            {
                Game = new Game1();
                // Without a fixed time step, each RunOneFrame updates once, so the frame counts in
                // the tests are exact.
                Game.IsFixedTimeStep = false;
                Game.RunOneFrame();
                // Captured here because later tests change the song and mute state of the same
                // game.
                StateAtStart = MediaPlayer.State;
                SongAtStart = MediaPlayer.Queue.ActiveSong.Name;
            });
        }

        /// <summary>
        /// Runs the action on the worker thread and blocks the caller until it finishes; an
        /// exception is carried back and rethrown here with its original stack, so test failures
        /// surface on the calling thread.
        /// </summary>
        public void Do(Action action)
        {
            ExceptionDispatchInfo error = null;
            var done = new ManualResetEventSlim();
            work.Add(() =>
            {
                try { action(); }
                catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                // Set even after a failure, or the caller would wait forever.
                done.Set();
            });
            done.Wait();
            error?.Throw();
        }

        public void Dispose()
        {
            // Disposed on the worker thread that owns the graphics context, before the queue is
            // closed.
            Do(() => Game.Dispose());
            work.CompleteAdding();
        }
    }

    public class GameTests : IClassFixture<GameFixture>
    {
        /// <summary>
        /// Private static field read through reflection; editing this list is how the tests press
        /// and release keys.
        /// </summary>
        static readonly List<Keys> keys = (List<Keys>)typeof(Keyboard)
            .GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        readonly GameFixture fixture;
        readonly Game1 game;

        public GameTests(GameFixture fixture)
        {
            this.fixture = fixture;
            game = fixture.Game;
        }

        /// <summary>
        /// Steps the shared game; it must be called inside fixture.Do.
        /// </summary>
        void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                game.RunOneFrame();
        }

        // a key held for one frame, then the frames a move takes
        void Press(params Keys[] presses)
        {
            foreach (Keys key in presses)
            {
                // Removed after a single frame, so the game sees a press and then a release.
                keys.Add(key);
                Frames(1);
                keys.Remove(key);
                // The 25 frames let a move finish before the next key.
                Frames(25);
            }
        }

        /// <summary>
        /// Counts from the top entry, which the tests treat as where the cursor sits. Choose(1)
        /// gives 2 players, Choose(5) Options and Choose(6) the exit entry.
        /// </summary>
        void Choose(int downs)
        {
            for (int i = 0; i < downs; i++)
                Press(Keys.Down);
            Press(Keys.Space);
        }

        // the end screen clears the board; Space goes back to the menu
        void EndGame()
        {
            Game1.gameState = GameState.GameOver;
            Press(Keys.Space);
        }

        static string Song()
        {
            // Tests match part of the song name, such as "titlescreen" or "MUSICdraw".
            return MediaPlayer.Queue.ActiveSong.Name;
        }

        Vector2[] Corners()
        {
            // Start corners in player order: top-left, bottom-right, top-right, bottom-left. Tiles
            // are 42 apart, so 600 - 222 = 378 spans ten columns, and 408 - 30 spans ten rows.
            return new[] { new Vector2(222, 30), new Vector2(600, 408), new Vector2(600, 30), new Vector2(222, 408) };
        }

        // 2 PLAYERS; both wall themselves in with 9 tiles, the last move still under way
        void PlayTheDrawGame()
        {
            // Player 1 (top-left) moves on the arrow keys and player 2 (bottom-right) on WASD.
            // Each makes 8 moves, so each holds 9 tiles with its start tile.
            Choose(1);
            Press(Keys.Down, Keys.Down, Keys.Right, Keys.Right, Keys.Up, Keys.Up, Keys.Left, Keys.Down);
            Press(Keys.W, Keys.W, Keys.A, Keys.A, Keys.S, Keys.S, Keys.D);
            // Player 2 still has a move left here, so the game must still be running.
            Assert.Equal(GameState.Game, Game1.gameState);
            Press(Keys.W);
        }

        [Fact]
        public void StartsOnTheMenuWithTitleMusicIn800x480()
        {
            fixture.Do(() =>
            {
                // Read inside Do because the graphics device belongs to the worker thread.
                Assert.Equal(800, game.GraphicsDevice.PresentationParameters.BackBufferWidth);
                Assert.Equal(480, game.GraphicsDevice.PresentationParameters.BackBufferHeight);
            });
            Assert.Equal(MediaState.Playing, fixture.StateAtStart);
            Assert.Contains("titlescreen", fixture.SongAtStart);
        }

        [Fact]
        public void MenuMovesWithUpDownChoosesOnSpaceReleaseAndHowToPlayGoesBack()
        {
            fixture.Do(() =>
            {
                Game1.gameState = GameState.Menu;
                Press(Keys.Down, Keys.Down, Keys.Down, Keys.Down, Keys.Down, Keys.Up);
                // Space held for 3 frames without a release must not choose anything; the choice
                // happens on release.
                keys.Add(Keys.Space);
                Frames(3);
                Assert.Equal(GameState.Menu, Game1.gameState);
                keys.Remove(Keys.Space);
                Frames(1);
                Assert.Equal(GameState.Tutorial, Game1.gameState);
                Press(Keys.Space);
                Assert.Equal(GameState.Menu, Game1.gameState);
            });
        }

        [Fact]
        public void OnePlayerPutsFourCharactersOnTheCornersAndMovesTheOtherThree()
        {
            fixture.Do(() =>
            {
                Game1.gameState = GameState.Menu;
                // From the menu's starting cursor, one Space press and release starts a 1-player
                // game.
                keys.Add(Keys.Space);
                Frames(1);
                keys.Remove(Keys.Space);
                Frames(1);
                Assert.Equal(GameState.Game, Game1.gameState);
                Assert.All(game.playerActive, active => Assert.True(active));
                Assert.Equal(4, game.playerCharacter.Distinct().Count());
                Assert.Equal(Corners(), game.player.Select(p => p.Position));
                // After 40 frames the three computer players have left their corners, while player
                // 1 waits for keys.
                Frames(40);
                Assert.Equal(Corners()[0], game.player[0].Position);
                for (int i = 1; i < 4; i++)
                    Assert.NotEqual(Corners()[i], game.player[i].Position);
                Press(Keys.Right);
                // One Right step from (222, 30) gives 222 + 42 = 264.
                Assert.Equal(new Vector2(264, 30), game.player[0].Position);
                EndGame();
            });
        }

        [Fact]
        public void TwoThreeAndFourPlayersEachMoveOnTheirOwnKeys()
        {
            // toward the middle: the top two go down, the bottom two up
            Keys[] moveKeys = { Keys.Down, Keys.W, Keys.NumPad2, Keys.I };
            fixture.Do(() =>
            {
                for (int count = 2; count <= 4; count++)
                {
                    Game1.gameState = GameState.Menu;
                    Choose(count - 1);
                    Assert.Equal(GameState.Game, Game1.gameState);
                    Assert.Equal(count, game.playerActive.Count(a => a));
                    // Only the first count slots are in play, and their characters must all
                    // differ.
                    Assert.Equal(count, game.playerCharacter.Take(count).Distinct().Count());
                    for (int i = 0; i < count; i++)
                    {
                        Vector2[] before = game.player.Select(p => p.Position).ToArray();
                        Press(moveKeys[i]);
                        for (int j = 0; j < count; j++)
                            Assert.Equal(before[j].Y + (j != i ? 0 : i % 2 == 0 ? 42 : -42), game.player[j].Position.Y);
                    }
                    EndGame();
                }
            });
        }

        [Fact]
        public void PlayClaimsTilesUntilNobodyCanMoveAndTheDrawEndsOnTheMenu()
        {
            fixture.Do(() =>
            {
                Game1.gameState = GameState.Menu;
                Choose(1);
                // Up from the top edge is blocked, so player 1 stays on its corner.
                Press(Keys.Up);
                Assert.Equal(Corners()[0], game.player[0].Position);
                EndGame();

                PlayTheDrawGame();
                Assert.Equal(GameState.GameOver, Game1.gameState);
                // A 9 to 9 tie is the draw that switches to the draw music.
                Assert.Equal(9, game.player[0].points);
                Assert.Equal(9, game.player[1].points);
                Assert.Contains("MUSICdraw", Song());
                Press(Keys.Space);
                Assert.Equal(GameState.Menu, Game1.gameState);
                Assert.Contains("titlescreen", Song());
            });
        }

        [Fact]
        public void NewGameAfterOneEndedMidMoveStartsStillOnTheCorners()
        {
            fixture.Do(() =>
            {
                Game1.gameState = GameState.Menu;
                PlayTheDrawGame();
                Press(Keys.Space);
                Choose(1);
                for (int i = 0; i < 2; i++)
                {
                    Assert.Equal(Corners()[i], game.player[i].Position);
                    // The previous game ended with a move under way; a new game must clear that
                    // movement and reset points to 1, the start tile.
                    Assert.Equal(0, game.player[i].movement);
                    Assert.Equal(1, game.player[i].points);
                }
                EndGame();
            });
        }

        [Fact]
        public void ExitClosesTheGame()
        {
            fixture.Do(() =>
            {
                bool exiting = false;
                // Exiting is cancelled so the game shared by the other tests keeps running; the
                // flag only records that exit was asked.
                EventHandler<ExitingEventArgs> onExiting = (sender, args) => { exiting = true; args.Cancel = true; };
                game.Exiting += onExiting;
                Game1.gameState = GameState.Menu;
                Choose(6);
                game.Exiting -= onExiting;
                Assert.Equal(GameState.ExitGame, Game1.gameState);
                Assert.True(exiting);
                // Puts the shared state back to the menu for later tests.
                Game1.gameState = GameState.Menu;
            });
        }

        [Fact]
        public void OptionsTurnMusicAndSoundOffAndOnAndGoBackWithoutAGame()
        {
            fixture.Do(() =>
            {
                Game1.gameState = GameState.Menu;
                Choose(5);
                Assert.Equal(GameState.Options, Game1.gameState);
                // The first option toggles music: muting stops the song, and a second Space
                // unmutes it.
                Press(Keys.Space);
                Assert.True(game.MusicMute);
                Assert.True(MediaPlayer.IsMuted);
                Assert.Equal(MediaState.Stopped, MediaPlayer.State);
                Press(Keys.Space);
                Assert.False(game.MusicMute);
                Assert.False(MediaPlayer.IsMuted);
                // Left moves to the sound option; toggling it sets the master volume to 0 and then
                // back to 1.
                Press(Keys.Left, Keys.Space);
                Assert.True(game.SFXMute);
                Assert.Equal(0.0f, SoundEffect.MasterVolume);
                Press(Keys.Left, Keys.Space);
                Assert.Equal(1.0f, SoundEffect.MasterVolume);
                // Two more Lefts reach the entry that returns to the menu.
                Press(Keys.Left, Keys.Left, Keys.Space);
                Frames(5);
                Assert.Equal(GameState.Menu, Game1.gameState);
            });
        }

        [Fact]
        public void FieldClaimsTilesAndBlocksClaimedTilesAndTheEdge()
        {
            var field = new Field();
            // Claims the tile at (264, 72); MoveBlock returns true for a tile a player may not
            // enter.
            field.Check(new Player { Position = new Vector2(264, 72) }, 3, 0);
            Assert.True(field.MoveBlock(264, 72));
            Assert.False(field.MoveBlock(222, 72));
            Assert.False(field.MoveBlock(600, 408));
            // 642 = 600 + 42 and 450 = 408 + 42 are one tile past the right and bottom edges, so
            // both count as blocked.
            Assert.True(field.MoveBlock(642, 30));
            Assert.True(field.MoveBlock(222, 450));
            // Clear releases every claimed tile, so (264, 72) is free again.
            field.Clear(null);
            Assert.False(field.MoveBlock(264, 72));
        }

        [Fact]
        public void EndScreenNamesTheMostTilesOrADraw()
        {
            fixture.Do(() =>
            {
                // the winner screens are loaded when a game is set up
                Game1.gameState = GameState.Menu;
                Choose(1);
                var menu = new Menu(game);
                menu.LoadContent(game.Content);
                var batch = new SpriteBatch(game.GraphicsDevice);
                // Fills the first points.Length slots as active with the given points and
                // characters 1 to 4, then draws the end screen and returns the text it sets.
                // Winner(2, 4, 6) names player 3, who has 6.
                string Winner(params int[] points)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        game.playerActive[i] = i < points.Length;
                        game.player[i].points = i < points.Length ? points[i] : 0;
                        game.playerCharacter[i] = i + 1;
                    }
                    menu.DrawEndScreen(batch, 800, 480, null, null);
                    return menu.InfoText;
                }
                Assert.Equal("PLAYER 1 IS VICTORIOUS", Winner(5, 3));
                Assert.Equal("PLAYER 3 IS VICTORIOUS", Winner(2, 4, 6));
                Assert.Equal("IT'S A DRAW", Winner(4, 4));
                game.playerActive[0] = game.playerActive[1] = true;
                EndGame();
            });
        }
    }
}
