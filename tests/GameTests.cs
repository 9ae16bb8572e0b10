/*
 * Checks the game as a whole, on the shared fixture's thread. After one frame, the title must
 * report Build and zero totals. Three background sets holding only the clouds layer are drawn off
 * screen. They show that a scrolling layer moves by its own speed on each update, that a parallax
 * layer moves only with the view and returns when the view comes back, and that a plain layer
 * stays put.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Flatlands.Tests
{
    [Collection("Game")]
    public class GameTests
    {
        readonly GameFixture fixture;

        public GameTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void StartsWithBuildPickedAndAnEmptyBoard()
        {
            fixture.Run(() =>
            {
                // Running a frame calls Update, which writes the title.
                fixture.game.RunOneFrame();
                Assert.Equal("Build - Population 0, Nature 0, Culture 0", fixture.game.Window.Title);
            });
        }

        // Draws the layers into a 200x200 target and returns the left edge of the cloud shape on row 50.
        static int ShapeX(GraphicsDevice device, Backgrounds backgrounds)
        {
            using (RenderTarget2D target = new RenderTarget2D(device, 200, 200))
            using (SpriteBatch batch = new SpriteBatch(device))
            {
                device.SetRenderTarget(target);
                device.Clear(Color.Transparent);
                batch.Begin();
                backgrounds.draw(batch);
                batch.End();
                // Unbinds the target before reading it back, so later drawing goes to the back
                // buffer again.
                device.SetRenderTarget(null);
                Color[] row = new Color[200];
                target.GetData(0, new Rectangle(0, 50, 200, 1), row, 0, 200);
                // FindIndex gives -1 when the row has no opaque pixel; the test only compares
                // edges with each other.
                return System.Array.FindIndex(row, c => c.A > 0);
            }
        }

        [Fact]
        public void LayersScrollByThemselvesAndParallaxWithTheView()
        {
            fixture.Run(() =>
            {
                GraphicsDevice device = fixture.game.GraphicsDevice;
                Backgrounds scrolling = new Backgrounds();
                scrolling.addBG(new BGLayer("Backgrounds\\clouds", true, false, new Vector2(-3, 0)));
                Backgrounds parallax = new Backgrounds();
                parallax.addBG(new BGLayer("Backgrounds\\clouds", false, true, new Vector2(2, 0)));
                Backgrounds still = new Backgrounds();
                still.addBG(new BGLayer("Backgrounds\\clouds"));
                foreach (Backgrounds b in new[] { scrolling, parallax, still })
                {
                    b.setSize = new Rectangle(0, 0, 200, 200);
                    b.load(fixture.game.Content);
                }
                // Reference edge from the still layer. Each later edge is measured against it: one
                // update at speed (-3, 0) puts the shape 3 px to the left.
                int start = ShapeX(device, still);

                scrolling.update(Vector2.Zero);
                Assert.Equal(start - 3, ShapeX(device, scrolling));

                parallax.update(Vector2.Zero);
                Assert.Equal(start, ShapeX(device, parallax));
                // A view move of 5 px shifts the parallax layer by its own 2 px, and moving back
                // by 5 px undoes the shift.
                parallax.update(new Vector2(5, 0));
                Assert.Equal(start + 2, ShapeX(device, parallax));
                parallax.update(new Vector2(-5, 0));
                Assert.Equal(start, ShapeX(device, parallax));

                still.update(new Vector2(5, 0));
                Assert.Equal(start, ShapeX(device, still));
            });
        }
    }
}
