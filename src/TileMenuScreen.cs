/*
 * Shows one TileMenu at a time between glass top and base art, with a centered title and a row of
 * button hints at the bottom. LoadContent builds everything once: the menu list, a return stack
 * sized to it, fonts, textures and the default hints. Each frame Update advances the slide timer
 * and records focus. HandleInput runs only when the screen is fully faded in, not sliding and
 * focused, and maps stick, D-pad and keys to the current menu's selection calls. transitionToIndex
 * and transitionBack push and pop the return stack and start a slide that Draw renders from
 * tileTransitionTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace SelvaLix
{
    class TileMenuScreen : GameScreen
    {
        /// <summary>
        /// Stick deflection past which a move counts as one selection step; X is tested before Y,
        /// so a diagonal past 0.8 on both axes moves horizontally.
        /// </summary>
        public static float THUMBSTICK_SELECT_POSITION = 0.8f;
        /// <summary>
        /// One entry in the hint row: a short button label drawn over a colored circle or square,
        /// followed by its action text.
        /// </summary>
        public struct MenuInputDisplay
        {
            public String inputButton;
            public String inputAction;
            public Color drawColor;
            public bool isCircleButton;

            public MenuInputDisplay(String inButton, String inAction, Color colorToDraw, bool shouldDrawAsCircle)
            {
                this.inputButton = inButton;
                this.inputAction = inAction;
                this.drawColor = colorToDraw;
                this.isCircleButton = shouldDrawAsCircle;
            }
        }

        private ScreenManager screenManager;
        private ContentManager content;

        /// <summary>
        /// currentMenuIndex, indexFrom and every entry in returnStack are indices into this list.
        /// </summary>
        public List<TileMenu> menus;

        /// <summary>
        /// Drawn left to right and centered under the base art; setDefaultInputDisplay replaces its
        /// contents.
        /// </summary>
        public List<MenuInputDisplay> inputDisplays;

        //texture names
        Texture2D glassTop;
        Texture2D glassBase;
        Texture2D titleImage;

        //positions
        Vector2 titleImagePos;
        /// <summary>
        /// Its 48-pixel size is used both to draw square button backgrounds and as the width each
        /// hint button takes; X and Y are overwritten for every hint drawn.
        /// </summary>
        Rectangle squareButtonRect;

        //input guide
        Texture2D whiteCircle;
        SpriteFont inputGuideFont;

        //textdata
        Vector2 basePosition;

        int currentMenuIndex;

        /// <summary>
        /// Set while a slide between menus runs; it blocks input and is cleared in Update once
        /// tileTransitionTime reaches TILESCREEN_TRANSITION_TIME.
        /// </summary>
        bool isTransitioning = false;
        /// <summary>
        /// Chooses the slide direction in Draw: true moves the menus upward, false moves them
        /// downward.
        /// </summary>
        bool isTransitioningBack = false;
        /// <summary>
        /// Index of the menu being left, which Draw fades out and moves off screen during a slide.
        /// </summary>
        int indexFrom = 0;
        int previousIndex;
        /// <summary>
        /// Seconds since the current slide started; divided by TILESCREEN_TRANSITION_TIME to give a
        /// 0 to 1 progress ratio.
        /// </summary>
        float tileTransitionTime = 0;
        public float TILESCREEN_TRANSITION_TIME = 0.3f;

        string title;
        Vector2 offsetPosition;
        SpriteFont titleFont;

        /// <summary>
        /// Holds the menus to return to, with returnStackIndex pointing at the top; -1 means the
        /// stack is empty.
        /// </summary>
        int[] returnStack;
        int returnStackIndex;
        bool hasFocus;
        bool alreadyLoadedContent;
        /// <summary>
        /// Set only when both stick axes are under 0.3, so a held stick moves the selection once
        /// until it returns near the center.
        /// </summary>
        bool leftStickCanSelect;
        /// <summary>
        /// Together with hasReleasedButton, makes a selection fire on the release that follows a
        /// press, not on the press itself.
        /// </summary>
        bool selectWasPressed;
        bool hasReleasedButton;

        /// <summary>
        /// Starts at -1 so the first Update always copies the current volume setting.
        /// </summary>
        float initialVolume = -1f;


        public TileMenuScreen(ScreenManager sman, ContentManager contentManager)
        {
            screenManager = sman;
            content = contentManager;
            // Durations the base GameScreen uses for fading this screen on and off.
            TransitionOnTime = TimeSpan.FromSeconds(.38);
            TransitionOffTime = TimeSpan.FromSeconds(.25);
            isTransitioning = false;
            isTransitioningBack = false;
            indexFrom = 0;
            tileTransitionTime = 0.0f;
            hasFocus = false;
            selectWasPressed = true; // prevents first selection by pressing the A button
            // With this false, the first frame with the select button up only arms selection, so a
            // full press and release is needed after that.
            hasReleasedButton = false;
            alreadyLoadedContent = false;

        }

        public override void LoadContent()
        {
            base.LoadContent();

            if(!alreadyLoadedContent) // if we haven't loaded content yet
            {
                // The guard keeps repeated LoadContent calls from rebuilding the menus, the stack
                // or the hints.
                glassTop = TextureBank.load("Menus\\GlassMenuTop", content);
                glassBase = TextureBank.load("Menus\\GlassMenuBase", content);

                // Puts the base art flush with the bottom of the viewport; e.g. a 720-pixel
                // viewport and a 120-pixel base give Y = 600.
                basePosition = new Vector2(0.0f, screenManager.GraphicsDevice.Viewport.Height - glassBase.Height);

                title = "Menu";

                menus = new List<TileMenu>();
                // Only one TileMenu is created here, so at this point index 0 is the only valid
                // menu index.
                menus.Add(new TileMenu(screenManager, content));

                //Load the background screen of each TileMenu
                foreach (TileMenu tm in menus)
                {
                    tm.LoadContent();
                }

                // Sized from menus.Count at this moment, so it has to be created after the list is
                // filled.
                returnStack = new int[menus.Count];
                returnStackIndex = -1;

                inputDisplays = new List<MenuInputDisplay>();
                squareButtonRect = new Rectangle(0, 0, 48, 48);

                whiteCircle = TextureBank.load("Menus\\WhiteCircle", content);
                inputGuideFont = content.Load<SpriteFont>("Menus\\HelveticaNeue27");
                titleFont = content.Load<SpriteFont>("Menus\\LargeArial");

                // Must come after inputDisplays is created, because it clears and refills that
                // list.
                setDefaultInputDisplay();

                currentMenuIndex = 0;
                // The first menu is told it is shown with the same call used on later transitions.
                this.menus[currentMenuIndex].wasTransitionedTo(this);
                offsetPosition = new Vector2();

                alreadyLoadedContent = true;
            }
        }

        /// <summary>
        /// Unloads the content 
        /// </summary>
        public override void UnloadContent()
        {
            base.UnloadContent();

            // release textures referenced in Tilemenus
            for (int i = 0; i < menus.Count; i++ )
            {
                TileMenu tm = menus[i];
                // tiles and uTiles are walked with the same index up to tiles.Count, so each
                // menu's uTiles must be at least as long as its tiles.
                for (int j = 0; j < tm.tiles.Count; j++)
                {   
                    TextureBank.unload(tm.tiles[j]);
                    TextureBank.unload(tm.uTiles[j]);

                }


            }
            // The fonts come from content.Load directly and are not passed to TextureBank.unload
            // here.
            TextureBank.unload(glassTop);
            TextureBank.unload(glassBase);
            TextureBank.unload(whiteCircle);


        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // HandleInput returns early when this is false, so a screen on top takes all input.
            hasFocus = !otherScreenHasFocus && !coveredByOtherScreen;

            //Remember the last seen menu volume.
            if (Settings.s.volume != initialVolume)
            {
                initialVolume = Settings.s.volume;
            }

            if (isTransitioning)
            {
                // At 60 frames per second each step adds about 0.0167, so the 0.3-second slide
                // ends after about 18 frames. The flags clear in the same Update that reaches the
                // limit, so Draw never gets a ratio above 1.
                tileTransitionTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (tileTransitionTime >= (TILESCREEN_TRANSITION_TIME))
                {
                    //then transition done!
                    isTransitioning = false;
                    isTransitioningBack = false;
                }
            }

            // if we enter a new screen that has focus, then reset hasReleased button so that we don't accidentally transition
            if (otherScreenHasFocus || coveredByOtherScreen)
            {
                hasReleasedButton = false;
            }
            
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
            //don't handle input when the screen is fading in
            if (TransitionAlpha != 255 || isTransitioning || !hasFocus) return;

            // reset input for left thumbstick movement if stick is near zero
            if (Math.Abs(input.CurrentGamePadStates[0].ThumbSticks.Left.X) < 0.3f &&
                    Math.Abs(input.CurrentGamePadStates[0].ThumbSticks.Left.Y) < 0.3f)
            {
                leftStickCanSelect = true;
            }

            // change selection only if the stick was in the center
            if (leftStickCanSelect)
            {
                // select a different option if the left stick was moved
                if (input.CurrentGamePadStates[0].ThumbSticks.Left.X > THUMBSTICK_SELECT_POSITION)
                {
                    // Only gamepad 0 is read for the stick and the A and B buttons, while the
                    // D-pad and the keys further down go through controllingPlayer.
                    menus[currentMenuIndex].selectionRight();
                    this.playClick();
                    // Locks the stick until both axes return under 0.3.
                    leftStickCanSelect = false;
                    
                }
                else if (input.CurrentGamePadStates[0].ThumbSticks.Left.X < -THUMBSTICK_SELECT_POSITION)
                {
                    menus[currentMenuIndex].selectionLeft();

                    this.playClick();
                    leftStickCanSelect = false;
                }
                else if (input.CurrentGamePadStates[0].ThumbSticks.Left.Y > THUMBSTICK_SELECT_POSITION)
                {
                    menus[currentMenuIndex].selectionUp();

                    this.playClick();
                    leftStickCanSelect = false;
                }
                else if (input.CurrentGamePadStates[0].ThumbSticks.Left.Y < -THUMBSTICK_SELECT_POSITION)
                {
                    menus[currentMenuIndex].selectionDown();

                    this.playClick();
                    leftStickCanSelect = false;
                }
            }        
            
           
            // The select button is gamepad A or Enter; while either is held, only the press is
            // recorded.
            if (input.CurrentGamePadStates[0].Buttons.A == ButtonState.Pressed || input.CurrentKeyboardStates[0].IsKeyDown(Keys.Enter))
            {
                selectWasPressed = true;
            }
            else
            {
                // if we pressed then release, proceed to select tile
                if (selectWasPressed && hasReleasedButton)
                {
                    // Frame trace: A is up (hasReleasedButton becomes true), then A is down
                    // (selectWasPressed becomes true), then A is up again, and the selection fires
                    // on that frame.
                    menus[currentMenuIndex].selected(this);
                    hasReleasedButton = false;
                }
                // update button states
                selectWasPressed = false;
                hasReleasedButton = true; 
            }

            // This tests whether B or Escape is held, not whether it was just pressed. Input is
            // blocked for the 0.3-second slide that transitionBack starts, so holding the button
            // steps back about once per slide. It also takes priority over the directions in this
            // else-if chain, so at most one direction acts per frame.
            if (input.CurrentGamePadStates[0].Buttons.B == ButtonState.Pressed || input.CurrentKeyboardStates[0].IsKeyDown(Keys.Escape))
            {
                transitionBack();
            }
            else if (input.buttonPressed(Buttons.DPadLeft, this.ScreenManager.controllingPlayer) ||
                input.keyPressed(Keys.Left, this.ScreenManager.controllingPlayer) || input.keyPressed(Keys.A, this.ScreenManager.controllingPlayer))
            {
                // Keys.A here moves the selection left; it is the keyboard A key, separate from
                // the gamepad A button used for select.
                menus[currentMenuIndex].selectionLeft();
                this.playClick();
            }
            else if (input.keyPressed(Keys.Up, this.ScreenManager.controllingPlayer) || input.buttonPressed(Buttons.DPadUp, this.ScreenManager.controllingPlayer) ||
                input.keyPressed(Keys.W, this.ScreenManager.controllingPlayer))
            {
                menus[currentMenuIndex].selectionUp();
                this.playClick();
            }
            else if (input.keyPressed(Keys.Down, this.ScreenManager.controllingPlayer) || input.buttonPressed(Buttons.DPadDown, this.ScreenManager.controllingPlayer) ||
                input.keyPressed(Keys.S, this.ScreenManager.controllingPlayer))
            {
                menus[currentMenuIndex].selectionDown();
                this.playClick();
            }
            else if (input.buttonPressed(Buttons.DPadRight, this.ScreenManager.controllingPlayer) ||
                input.buttonPressed(Buttons.DPadDown, this.ScreenManager.controllingPlayer) || input.keyPressed(Keys.Right, this.ScreenManager.controllingPlayer) ||
                input.keyPressed(Keys.Down, this.ScreenManager.controllingPlayer) || input.keyPressed(Keys.D, this.ScreenManager.controllingPlayer))
            {
                menus[currentMenuIndex].selectionRight();
                this.playClick();
            }

        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            // Each path below ends its own batch; the fade-in path calls End and returns early.
            screenManager.SpriteBatch.Begin();
            //The fadein animation, so the offset position is the transitionAlpha.
            if (TransitionAlpha < 255)
            {
                // During the screen fade everything slides up from below. E.g. TransitionAlpha 127
                // gives reverseAlpha of about 0.502, which on a 720-pixel viewport puts the
                // content about 361 pixels down.
                offsetPosition.X = 0;
                float reverseAlpha = 1f - ((float)TransitionAlpha / 255);
                offsetPosition.Y = reverseAlpha * screenManager.GraphicsDevice.Viewport.Height;
                menus[currentMenuIndex].DrawAtOffset(offsetPosition, gameTime);
                screenManager.SpriteBatch.Draw(glassTop, Vector2.Zero + offsetPosition, Color.White);
                if (titleImage != null)
                    screenManager.SpriteBatch.Draw(titleImage, titleImagePos + offsetPosition, Color.White);
                screenManager.SpriteBatch.Draw(glassBase, basePosition + offsetPosition, Color.White);
                // The title is centered horizontally and centered vertically within the glass top.
                // No hint row and no title shadow are drawn while fading in.
                Vector2 titleSize = titleFont.MeasureString(title);
                Vector2 pos2 = new Vector2(screenManager.GraphicsDevice.Viewport.Width / 2 - titleSize.X / 2, glassTop.Height / 2 - (titleSize.Y / 2));
                screenManager.SpriteBatch.DrawString(titleFont, title, pos2, Color.White);
                screenManager.SpriteBatch.End();


                return;
            }
            else if (isTransitioning)
            {
                if (isTransitioningBack)
                {
                    // do the backwards transition

                    offsetPosition.X = 0;
                    // The menu being left fades from 1 to 0 over the slide, while the destination
                    // menu stays fully opaque.
                    menus[indexFrom].transitionAlpha = 1 - (tileTransitionTime / TILESCREEN_TRANSITION_TIME); // set transition alpha of tiles
                    menus[currentMenuIndex].transitionAlpha = 1;
                    // Backward slide: the destination menu rises from one viewport below to 0, and
                    // the menu being left is drawn one viewport above it. E.g. ratio 0.5 at a
                    // height of 720 puts the destination at 360 and the old menu at -360.
                    offsetPosition.Y = (screenManager.GraphicsDevice.Viewport.Height + -(tileTransitionTime / TILESCREEN_TRANSITION_TIME) * screenManager.GraphicsDevice.Viewport.Height);
                    menus[currentMenuIndex].DrawAtOffset(offsetPosition, gameTime);
                    offsetPosition.Y = offsetPosition.Y - screenManager.GraphicsDevice.Viewport.Height;
                    menus[indexFrom].DrawAtOffset(offsetPosition, gameTime);

                }
                else
                {
                    offsetPosition.X = 0;
                    menus[indexFrom].transitionAlpha = 1 - (tileTransitionTime / TILESCREEN_TRANSITION_TIME); // set transition alpha of tiles
                    menus[currentMenuIndex].transitionAlpha = 1;
                    // Forward slide: the menu being left moves down from 0 to one viewport height,
                    // and the new menu follows one viewport above it. E.g. ratio 0.25 at 720 puts
                    // the old menu at 180 and the new one at -540.
                    offsetPosition.Y = (tileTransitionTime / TILESCREEN_TRANSITION_TIME) * screenManager.GraphicsDevice.Viewport.Height;
                    menus[indexFrom].DrawAtOffset(offsetPosition, gameTime);
                    offsetPosition.Y = offsetPosition.Y - screenManager.GraphicsDevice.Viewport.Height;
                    menus[currentMenuIndex].DrawAtOffset(offsetPosition, gameTime);
                }
            }
            else // i'm not transitioning, draw the menu stuff as normal when it's not fading in
            {
                menus[currentMenuIndex].DrawAtOffset(Vector2.Zero, gameTime);
            }

            // The glass art and title are drawn after the menu, so they sit on top of the tiles.
            screenManager.SpriteBatch.Draw(glassTop, Vector2.Zero, Color.White);
            if (titleImage != null)
                screenManager.SpriteBatch.Draw(titleImage, titleImagePos, Color.White);
            screenManager.SpriteBatch.Draw(glassBase, basePosition, Color.White);
            Vector2 titleSize2 = titleFont.MeasureString(title);
            Vector2 pos = new Vector2(screenManager.GraphicsDevice.Viewport.Width / 2 - titleSize2.X / 2, glassTop.Height / 2 - (titleSize2.Y / 2));
            // A black copy one pixel down and to the right gives the title a shadow.
            screenManager.SpriteBatch.DrawString(titleFont, title, pos + Vector2.One, Color.Black);
            screenManager.SpriteBatch.DrawString(titleFont, title, pos, Color.White);



            // draw input iputs
            float inputGuideTotalWidth = 0;
            if (inputDisplays.Count > 0)
            {
                // first get total width of the text displayed
                for (int i = 0; i < inputDisplays.Count; i++)
                {
                    // Each hint counts as a 48-pixel button plus its padded action text, leaving
                    // out the trailing gap after the last entry so the row centers on its visible
                    // width.
                    inputGuideTotalWidth += inputGuideFont.MeasureString(" " + inputDisplays[i].inputAction + (i == inputDisplays.Count - 1 ? "" : "   ")).X; // add the extra space if this is not the last incex
                    inputGuideTotalWidth += squareButtonRect.Width;
                }

                // The row starts 10 pixels below the top of the base art.
                Vector2 startPos = new Vector2(screenManager.GraphicsDevice.Viewport.Width / 2 - inputGuideTotalWidth / 2, (this.basePosition.Y + 10));

                for (int i = 0; i < inputDisplays.Count; i++)
                {

                    squareButtonRect.X = (int)startPos.X;
                    squareButtonRect.Y = (int)startPos.Y;
                    // Circle buttons draw whiteCircle at its own size at the pen position, while
                    // square buttons fill the 48-pixel rect moved to that position.
                    if (inputDisplays[i].isCircleButton)
                    {
                        screenManager.SpriteBatch.Draw(whiteCircle, startPos, inputDisplays[i].drawColor);
                    }
                    else
                    {
                        screenManager.SpriteBatch.Draw(Utils.white, squareButtonRect, inputDisplays[i].drawColor);
                    }

                    // The button label is drawn 18 pixels in from the button's left edge.
                    screenManager.SpriteBatch.DrawString(inputGuideFont, inputDisplays[i].inputButton,startPos + new Vector2(18, 0), Color.White);

                    // The pen moves past the button and then past the padded action text, so the
                    // next hint starts right after it.
                    startPos.X += squareButtonRect.Width;
                    screenManager.SpriteBatch.DrawString(inputGuideFont, " " + inputDisplays[i].inputAction + "   ", startPos, Color.White);
                    startPos.X += inputGuideFont.MeasureString(" " + inputDisplays[i].inputAction + "   ").X;

                }
            }

            screenManager.SpriteBatch.End();


        }


        /// <summary>
        /// menuIndex must be a valid index into menus, and the stack holds at most as many entries
        /// as there were menus in LoadContent. The current menu is pushed, the slide is started
        /// forward from it, and the new menu is told it is shown before the first slide frame is
        /// drawn.
        /// </summary>
        public void transitionToIndex(int menuIndex)
        {
            // save the current menu on the return stack
            this.returnStackIndex += 1;
            this.returnStack[returnStackIndex] = this.currentMenuIndex;

            previousIndex = currentMenuIndex;
            currentMenuIndex = menuIndex;
            isTransitioning = true;
            indexFrom = this.previousIndex;
            tileTransitionTime = 0.0f;
            menus[menuIndex].wasTransitionedTo(this);
        }

        public void transitionBack()
        {
            //only go back if you're not at index 0
            if (returnStackIndex >= 0) 
            {
                // set the current menu to be the top of the return stack
                this.previousIndex = this.currentMenuIndex;
                indexFrom = currentMenuIndex;
                // Pops the top entry; the menu being left becomes indexFrom so Draw can fade it
                // out.
                currentMenuIndex = this.returnStack[returnStackIndex];
                returnStackIndex -= 1;

                isTransitioning = true;
                isTransitioningBack = true;
                tileTransitionTime = 0.0f;
                menus[currentMenuIndex].wasTransitionedTo(this);

                screenManager.soundBank.PlayCue("menuBack");
            }
        }


        /// <summary>
        /// img must not be null. Call this after LoadContent, because the vertical position uses
        /// glassTop's height. E.g. a 1280-pixel viewport and a 200-pixel image give X = 540; a
        /// 100-pixel glass top and a 41-pixel image give Y = 50 - 20 = 30 with integer division.
        /// </summary>
        public void setTitleimage(Texture2D img)
        {
            titleImage = img;
            titleImagePos.X = (screenManager.GraphicsDevice.Viewport.Width - img.Width) / 2f;
            titleImagePos.Y = glassTop.Height / 2 - img.Height / 2;
        }

        public void setTitleString(string txt)
        {
            // Draw measures the title every frame, so a new title takes effect on the next Draw.
            title = txt;
        }

        public void setDefaultInputDisplay()
        {
            // Replaces any hints with two circle entries, a green Select and a red Go Back,
            // matching the A and B buttons handled in HandleInput.
            inputDisplays.Clear();
            this.inputDisplays.Add( new MenuInputDisplay( "a", "Select", new Color(121, 209, 98), true) );
            this.inputDisplays.Add( new MenuInputDisplay( "b", "Go Back", new Color(209, 104, 98), true) );
        }


        /// <summary>
        /// Plays a click when a menu is selected. Errors from the sound bank are ignored.
        /// </summary>
        public void playClick()
        {
            try
            {
                this.screenManager.soundBank.PlayCue("menuClick");
                
            }
            catch (Exception)
            {
            }

        }




    }
}
