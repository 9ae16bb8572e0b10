using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Flatlands.Tiles
{
    // Tile kinds in rising order; each loads "Tiles\<kind>".
    public enum TileType
    {
        Village,
        Town,
        City
    }

    /// <summary>
    /// One board cell's tile; its kind sets its texture and its Population, Nature and Culture.
    /// </summary>
    class Tile
    {
        const float SLIDE_SPEED = 200; // pixels a second while pushed off the board
        const float SHRINK_TIME = 0.5f; // seconds to shrink away once dead

        // Population, Nature and Culture of each kind, indexed by TileType.
        static readonly int[] population = { 1, 4, 9 };
        static readonly int[] nature = { 3, 1, 0 };
        static readonly int[] culture = { 0, 2, 5 };

        public TileType tile;
        protected Vector2 pos;
        public Rectangle hitBox;
        protected Texture2D tex;
        public bool move = false;
        public bool dead = false;
        public float scale = 1;

        public Vector2 Position
        {
            get
            {
                return pos;
            }

            // Setting Position keeps the hit box aligned with the drawn texture.
            set
            {
                pos = value;
                hitBox.X = (int)pos.X;
                hitBox.Y = (int)pos.Y;
            }
        }

        public bool upgradeable
        {
            get
            {
                return tile < TileType.City;
            }
        }

        public int Population
        {
            get
            {
                return population[(int)tile];
            }
        }

        public int Nature
        {
            get
            {
                return nature[(int)tile];
            }
        }

        public int Culture
        {
            get
            {
                return culture[(int)tile];
            }
        }

        public Tile() { }

        public Tile(TileType tile)
        {
            this.tile = tile;
        }

        public void load(ContentManager content)
        {
            tex = content.Load<Texture2D>("Tiles\\" + tile);
            hitBox.Width = tex.Width;
            hitBox.Height = tex.Height;
        }

        public void upgrade(ContentManager content)
        {
            tile++;
            load(content);
        }

        /// <summary>
        /// Lowers the tile one kind; returns false, changing nothing, when it is already the lowest.
        /// </summary>
        public bool downgrade(ContentManager content)
        {
            if (tile == TileType.Village)
                return false;
            tile--;
            load(content);
            return true;
        }

        public void draw(SpriteBatch batch)
        {
            batch.Draw(tex, pos, null, Color.Pink, 0, new Vector2(0), scale, 0, 0);
        }

        public void update(GameTime gameTime)
        {
            float seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // A pushed tile slides down, away from its column's warning light.
            if (move)
                Position = pos + new Vector2(0, SLIDE_SPEED * seconds);

            if (dead)
                scale = MathHelper.Max(0, scale - seconds / SHRINK_TIME);
        }
    }
}
