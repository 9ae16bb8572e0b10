/*
 * A column marker that draws one of two textures, depending on an on/off flag. clear forces the
 * flag off and toggle flips it. load must run before draw, because both textures are loaded there.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Flatlands.Tiles
{
    class Warning
    {
        protected Texture2D texOff;
        protected Texture2D texOn;
        protected Vector2 pos;
        protected bool activated=false;

        public Warning(Vector2 pos)
        {
            this.pos = pos;
        }

        public void load(ContentManager content)
        {
            texOff = content.Load<Texture2D>("Tiles\\warningoff");
            texOn = content.Load<Texture2D>("Tiles\\warningon");
        }

        public void clear()
        {
            activated = false;
        }

        public void toggle()
        {
            // Flips rather than sets the flag, so a second toggle without a clear turns the marker
            // back off.
            activated = !activated;
        }

        public void draw(SpriteBatch batch)
        {
            if (activated)
                batch.Draw(texOn, pos, null, Color.Pink, 0, new Vector2(0), 1, 0, 0);
            else
                batch.Draw(texOff, pos, null, Color.Pink, 0, new Vector2(0), 1, 0, 0);

        }
    }
}
