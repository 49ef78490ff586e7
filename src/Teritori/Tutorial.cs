/*
 * Shows the how-to-play screen: a full-screen background with one fixed prompt. Pressing and
 * releasing the space bar returns to the menu. Update uses the same held-key gating and two-phase
 * space bar handling as Menu.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Teritori
{
    public class Tutorial
    {

        List<string> TutItems;
        int iterator;
        Texture2D tutorialbg;

        public string InfoText { get; set; }
        public string Title { get; set; }

        SpriteFont menufont;

        Keys keyPressed;

        bool isSpaceBarPressed = false;

        /// <summary>
        /// With one entry, any write clamps to 0: both 1 and -1 store 0.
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
                if (iterator > TutItems.Count - 1)
                {
                    iterator = TutItems.Count - 1;
                }
                if (iterator < 0)
                {
                    iterator = 0;
                }
            }
        }

        public Tutorial()
        {
            TutItems = new List<string>();
            Title = " ";        
            TutItems.Add("PRESS SPACE BAR TO RETURN TO MENU");
            Iterator = 0;
            InfoText = string.Empty;
        }

        public void LoadContent(ContentManager content)
        {
            tutorialbg = content.Load<Texture2D>("tutorial");
            menufont = content.Load<SpriteFont>("menufont");
        }

        public int GetNumberOfOptions()
        {
            return TutItems.Count;
        }

        public string GetItem(int index)
        {
            return TutItems[index];
        }

        /// <summary>
        /// The space flag is set on the press frame. On the release frame, unselectPlayer plays and
        /// the state switches to Menu.
        /// </summary>
        public void Update(KeyboardState input, SoundEffect unselectPlayer)
        {
            KeyboardState keyboard = Keyboard.GetState();
            if (keyboard.IsKeyUp(keyPressed))
                keyPressed = Keys.None;

            if (keyboard.IsKeyDown(keyPressed))
                return;          

            // Because the menu acts on release, the press that opened this screen has already
            // ended, so a new press is needed to close it.
            if (isSpaceBarPressed)
            {
                if (input.IsKeyUp(Keys.Space))
                {
                    isSpaceBarPressed = false;
                    if (Iterator == 0)
                    {
                        unselectPlayer.Play();
                        Game1.gameState = GameState.Menu;
                    }
                    Iterator = 0;
                }
            }
            else
                if (input.IsKeyDown(Keys.Space))
                    isSpaceBarPressed = true;
        }

        /// <summary>
        /// Draws the tutorial image stretched to the screen, the title at y 50 and the prompt
        /// centered in white at y 420, with no cursor highlight.
        /// </summary>
        public void DrawTutorial(SpriteBatch batch, int screenWidth, int screenHeight)
        {
            batch.Begin();
            batch.Draw(tutorialbg, new Rectangle(0, 0, screenWidth, screenHeight), Color.White);

            batch.DrawString(menufont, Title, new Vector2(screenWidth / 2 - menufont.MeasureString(Title).X / 2, 50), Color.White);

            int initItemYPos = 420;
            for (int i = 0; i < GetNumberOfOptions(); i++)
            {
                Color color = Color.White;
                //DrawString, lag som blir sentrert på skjermen
                batch.DrawString(menufont, GetItem(i), new Vector2(screenWidth / 2 - menufont.MeasureString(GetItem(i)).X / 2, initItemYPos), color);
                initItemYPos += 28;
            }
            batch.End();
        }
    }
}
