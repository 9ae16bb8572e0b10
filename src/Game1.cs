/*
 * Runs the game loop. LoadContent builds two background layers, the board and one button for each
 * ButtonType value. Update turns each fresh left click into a tool choice or a board action,
 * clears the board on R, pushes columns every PUSH_SECONDS and passes the mouse's movement to the
 * backgrounds. Draw paints the backgrounds, the board and the buttons in that order. The chosen
 * tool, the pending move selection and the previous mouse state carry over from frame to frame,
 * and the window title reports the tool and the board's totals.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Flatlands
{
    /// <summary>
    /// Joins the backgrounds, the board and the tool buttons: a left click on a button picks a tool,
    /// a left click on the board applies it, R clears the board, and the lit columns are pushed off
    /// every few seconds.
    /// </summary>
    public class Game1 : Game
    {
        /// <summary>
        /// Interval between pushes; the timer restarts from zero each time, so any overshoot in
        /// that frame is dropped.
        /// </summary>
        const double PUSH_SECONDS = 10;

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        Backgrounds backgrounds = new Backgrounds();
        Grid grid = new Grid();
        List<Button> buttons = new List<Button>();
        ButtonType tool = ButtonType.Build;
        /// <summary>
        /// Set once the first click of a move has found a tile; moveFrom keeps that click's point
        /// for the second click.
        /// </summary>
        bool tileSelected = false;
        Vector2 moveFrom;
        /// <summary>
        /// The previous frame's mouse state. Its default has the left button released and the
        /// position at (0, 0), so on the first frame the view delta equals the mouse position.
        /// </summary>
        MouseState lastMouse;
        double pushTimer = 0;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            // The window is 800x480; LoadContent sizes the backgrounds from this viewport.
            graphics.PreferredBackBufferWidth = 800;
            graphics.PreferredBackBufferHeight = 480;
            Content.RootDirectory = "Content";
            IsMouseVisible = true;
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            backgrounds.addBG(new BGLayer("Backgrounds\\sky"));
            backgrounds.addBG(new BGLayer("Backgrounds\\clouds", true, true, new Vector2(-1, 0)));
            backgrounds.setSize = GraphicsDevice.Viewport.Bounds;
            backgrounds.load(Content);

            grid.load(Content);
            grid.SelectRandomCols();

            // One button per tool, in a column left of the board.
            foreach (ButtonType type in Enum.GetValues(typeof(ButtonType)))
            {
                Button button = new Button(type);
                button.load(Content);
                // Stacks the buttons 80 px apart from y = 75, using the count added so far: the
                // third button gets (40, 235).
                button.Position = new Vector2(40, 75 + 80 * buttons.Count);
                buttons.Add(button);
            }
        }

        protected override void Update(GameTime gameTime)
        {
            MouseState mouse = Mouse.GetState();
            Vector2 mousePos = new Vector2(mouse.X, mouse.Y);
            Rectangle mouseRect = new Rectangle(mouse.X, mouse.Y, 1, 1);

            // Only the frame the button goes down counts, so holding it does not repeat the
            // action.
            if (mouse.LeftButton == ButtonState.Pressed && lastMouse.LeftButton == ButtonState.Released)
            {
                foreach (Button button in buttons)
                {
                    // Picking any tool drops a pending move selection; the same click is still
                    // tested against the board below.
                    if (button.hitBox.Intersects(mouseRect))
                    {
                        tool = button.type;
                        tileSelected = false;
                    }
                }

                if (grid.hitBox.Intersects(mouseRect))
                {
                    // Build, Destroy and Upgrade act at once; any other tool takes two clicks, the
                    // first picking the tile and the second its destination.
                    if (tool == ButtonType.Build)
                        grid.addTile(mousePos, Content);
                    else if (tool == ButtonType.Destroy)
                        grid.destroyTile(mousePos);
                    else if (tool == ButtonType.Upgrade)
                        grid.upgradeTile(mousePos, Content);
                    else if (!tileSelected)
                    {
                        tileSelected = grid.selectTileToMove(mousePos);
                        moveFrom = mousePos;
                    }
                    else
                    {
                        // A push may have removed tiles since the first click, so the selection
                        // is made again before moving.
                        if (grid.selectTileToMove(moveFrom))
                            grid.moveTile(mousePos, Content);
                        tileSelected = false;
                    }
                }
            }

            // Checked as held, not as a fresh press, so the board is cleared on every frame the
            // key is down.
            if (Keyboard.GetState().IsKeyDown(Keys.R))
                grid.reset();

            pushTimer += gameTime.ElapsedGameTime.TotalSeconds;
            if (pushTimer >= PUSH_SECONDS)
            {
                pushTimer = 0;
                grid.MoveRandomCols();
            }

            grid.update(gameTime);

            // The view has no camera of its own; the mouse's movement stands in for it.
            backgrounds.update(new Vector2(mouse.X - lastMouse.X, mouse.Y - lastMouse.Y));
            // Saved only after the click test and the view delta have both used the old state.
            lastMouse = mouse;

            WorldInfo info = grid.getInfo();
            // On an empty board with Build chosen this reads "Build - Population 0, Nature 0,
            // Culture 0", as the tests expect.
            Window.Title = tool + " - Population " + info.Population + ", Nature " + info.Nature + ", Culture " + info.Culture;

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            spriteBatch.Begin();
            // A plain Begin draws in call order, so later draws land on top: the backgrounds, then
            // the board, then the buttons.
            backgrounds.draw(spriteBatch);
            grid.draw(spriteBatch);
            foreach (Button button in buttons)
                button.draw(spriteBatch);
            spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
