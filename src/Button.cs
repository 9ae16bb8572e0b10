/*
 * Defines four button kinds, a clickable button and a three-value world stat record. A Button
 * loads its texture from a path built from its type name and sizes its hitbox from that texture.
 * Setting Position moves the hitbox along with it. load must run before draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Flatlands
{
    public enum ButtonType
    {
        Build,
        Destroy,
        Upgrade,
        Move
    }

    class Button
    {
        public ButtonType type;
        protected Vector2 pos;
        public Rectangle hitBox;
        protected Texture2D tex;
        protected string asset;

        public Vector2 Position
        {
            get
            {
                return pos;
            }

            set
            {
                pos = value;
                // Keeps the hitbox corner matched to the drawn position; writing pos directly
                // would leave the hitbox behind.
                updateHitBox();
            }
        }

        public Button(ButtonType type)
        {
            this.type = type;
        }

        public void load(ContentManager content)
        {
            // The path comes from the enum name, so ButtonType.Build loads "Buttons\Build".
            asset = "Buttons\\" + type;
            tex = content.Load<Texture2D>(asset);
            this.hitBox.Width = tex.Width;
            this.hitBox.Height = tex.Height;
        }

        public void draw(SpriteBatch batch)
        {
            batch.Draw(tex, Position, null, Color.Pink, 0, new Vector2(0), 1, 0, 0);
        }

        public void update(GameTime gameTime)
        {
        }

        public void updateHitBox()
        {
            hitBox.X = (int)Position.X;
            hitBox.Y = (int)Position.Y;
        }
    }

    public struct WorldInfo
    {
        public int Population;
        public int Nature;
        public int Culture;
    }
}
