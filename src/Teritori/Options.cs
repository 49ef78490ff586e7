/*
 * Runs the options screen, a three-entry list for toggling music, toggling sound effects and
 * returning to the menu. Update moves a clamped cursor with Left and Right and acts when the space
 * bar is released. It writes the toggled flags back through its ref parameters and also sets
 * MediaPlayer.IsMuted and SoundEffect.MasterVolume, so the caller's flags and the global audio
 * settings change together. Entry labels are rewritten in place to show the current state, and
 * DrawOptions renders them.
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
    class Options
    {
        List<string> OptItems;
        int iterator;
        Texture2D menubg;

        public string InfoText { get; set; }
        public string Title { get; set; }

        SpriteFont menufont;

        /// <summary>
        /// Holds the arrow key being held. Update skips frames until it is released, so each press
        /// moves one entry.
        /// </summary>
        Keys keyPressed;

        bool isSpaceBarPressed = false;
               
        public int Iterator
        {
            get
            {
                return iterator;
            }

            set
            {
                iterator = value;
                // Clamped to 0..2 for the three entries: setting 3 stores 2 and setting -1 stores
                // 0.
                if (iterator > OptItems.Count - 1)
                {
                    iterator = OptItems.Count - 1;
                }
                if (iterator < 0)
                {
                    iterator = 0;
                }
            }
        }

        public Options()
        {
            OptItems = new List<string>();
            Title = " ";
            OptItems.Add("MUSIC : ON");
            OptItems.Add("SOUND FX : ON");
            OptItems.Add("BACK TO MENU");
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
            return OptItems.Count;
        }

        public string GetItem(int index)
        {
            return OptItems[index];
        }

        /// <summary>
        /// Left steps the cursor forward and Right steps it backward. The space flag is set while
        /// the key is down, and the action runs on the next frame it is up.
        /// </summary>
        public void Update(KeyboardState input, SoundEffect unselectPlayer, SoundEffect selectPlayer, ref bool MusicMute, ref bool SFXMute)
        {
            KeyboardState keyboard = Keyboard.GetState();
            if (keyboard.IsKeyUp(keyPressed))
                keyPressed = Keys.None;

            if (keyboard.IsKeyDown(keyPressed))
                return;

            if (input.IsKeyDown(Keys.Left))
            {
                keyPressed = Keys.Left;
                Iterator++;
            }
            else if (input.IsKeyDown(Keys.Right))
            {
                keyPressed = Keys.Right;
                Iterator--;
            }

            if (input.IsKeyDown(Keys.Space))
                isSpaceBarPressed = true;
            else if (isSpaceBarPressed)
            {
                isSpaceBarPressed = false;
                if (Iterator == 0)
                {
                    // Muting stops the current song, but unmuting does not restart one; it only
                    // clears MediaPlayer.IsMuted. The click plays only while sound effects are on.
                    if (!MusicMute)
                    {
                        if (!SFXMute)
                        {
                            selectPlayer.Play();
                        }
                        MusicMute = true;
                        OptItems[0] = "MUSIC : OFF";
                        MediaPlayer.Stop();
                    }
                    else
                    {
                        if (!SFXMute)
                        {
                            selectPlayer.Play();
                        }
                        MusicMute = false;
                        OptItems[0] = "MUSIC : ON";
                    }       
                    MediaPlayer.IsMuted = MusicMute;
                    
                }
                if (Iterator == 1)
                {
                    // The click plays before the flag flips, so it is heard when turning effects
                    // off and silent when turning them on.
                    if (!SFXMute)
                    {
                        selectPlayer.Play();
                    }
                    SFXMute = !SFXMute;
                    OptItems[1] = SFXMute ? "SOUND FX : OFF" : "SOUND FX : ON";
                    // MasterVolume is global, so setting it to 0 silences later Play calls
                    // everywhere, including the menu's.
                    SoundEffect.MasterVolume = SFXMute ? 0.0f : 1.0f;
                }
                if (Iterator == 2)
                {
                    if(!SFXMute)
                    {
                        unselectPlayer.Play();
                    }                    
                    Game1.gameState = GameState.Menu;
                }

                // After any confirm, including a toggle, the cursor goes back to MUSIC.
                Iterator = 0;
            }
        }

        public void DrawOptions(SpriteBatch batch, int screenWidth, int screenHeight)
        {
            batch.Begin();
            batch.Draw(menubg, new Rectangle(0, 0, screenWidth, screenHeight), Color.White);

            batch.DrawString(menufont, Title, new Vector2(screenWidth / 2 - menufont.MeasureString(Title).X / 2, 50), Color.White);

            // Uses the main menu's layout: entries at y 250, 278 and 306, with the selected one in
            // red.
            int initItemYPos = 250;
            for (int i = 0; i < GetNumberOfOptions(); i++)
            {
                Color color = Color.White;
                if (i == Iterator)
                {
                    color = Color.Red;
                }
                //DrawString, lag som blir sentrert på skjermen
                batch.DrawString(menufont, GetItem(i), new Vector2(screenWidth / 2 - menufont.MeasureString(GetItem(i)).X / 2, initItemYPos), color);
                initItemYPos += 28;
            }
            batch.End();
        }
    }
}
