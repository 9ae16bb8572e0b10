/*
 * Holds an ordered list of background layers and forwards load, draw and update to each layer in
 * list order. Each BGLayer loads one texture by name and tiles it over the shared rectangle set
 * through setSize. Each layer also keeps an offset that moves by its velocity: every update when
 * scrolling, or only while the camera moves when parallaxing. The offset wraps back to zero once
 * it exceeds one texture size. load must run before draw or update, because both read the
 * texture's width and height.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Flatlands
{
    public class Backgrounds
    {
        private List<BGLayer> bgList = new List<BGLayer>();
        /// <summary>
        /// Area tiled by every layer. It can only be written through setSize; while it is still the
        /// default empty rectangle, draw emits nothing.
        /// </summary>
        private Rectangle size;

        public List<BGLayer> list
        {
            get
            {
                return bgList;
            }

            set
            {
                bgList = value;
            }
        }

        public Rectangle setSize
        {
            set
            {
                size = value;
            }
        }

        public Backgrounds() { } // Empty constructor

        public void addBG(BGLayer temp)
        {
            bgList.Add(temp);                        
        }

        public void load(ContentManager content)
        {
            foreach (BGLayer tempBG in bgList)
            {
                tempBG.load(content);
            }
        }

        public void draw(SpriteBatch batch)
        {
            foreach (BGLayer tempBG in bgList)
            {
                // Every layer receives the same rectangle, so all layers cover the same area.
                tempBG.draw(batch, size);
            }
        }

        public void update(Vector2 camMove)
        {
            foreach (BGLayer tempBG in bgList)
            {
                tempBG.update(camMove);
            }
        }
    }

    // If the layer scroll is false, scroll velocity will be disregarded
    // Same for parallaxing. Both can be on, however
    // Format: scroll velocity = Vector2 ( x , y ) 
    // BGLayer constructors:
    // - name only (bg does not scroll nor parallax)
    // - name + bools scroll & parallax & velocity vector (specify scroll rate)

    public class BGLayer
    {
        /// <summary>
        /// Stays null until load runs; draw and update both dereference it.
        /// </summary>
        private Texture2D bg;
        private string name;
        /// <summary>
        /// Offset in pixels added per step. Scrolling and parallax both use this value.
        /// </summary>
        private Vector2 velocity = Vector2.Zero;
        private bool scroll = false;
        private bool parallax = false;
        /// <summary>
        /// Accumulated offset added to every tiled copy, so the whole tiling shifts together.
        /// </summary>
        private Vector2 pos = Vector2.Zero;

        public BGLayer(string tempName)
        {
            name = tempName;
        }

        // Parallax or scroll or both
        public BGLayer(string tempName, bool tempScroll, bool tempParallax, Vector2 tempScrollVel)
        {
            name = tempName;
            scroll = tempScroll;
            parallax = tempParallax;
            velocity = tempScrollVel;
        }

        public void load(ContentManager content)
        {
            bg = content.Load<Texture2D>(name);
        }

        public void draw(SpriteBatch batch, Rectangle size)
        {
            // The loops start at size.X and size.Y and stop at size.Width and size.Height, which
            // act as end coordinates, stepping by texture size. For example, a 0,0,800,600
            // rectangle with a 256×256 texture draws columns at 0, 256, 512 and 768 and rows at 0,
            // 256 and 512.
            for (int y = size.Y; y < size.Height; y += bg.Height)
            {
                for (int x = size.X; x < size.Width; x += bg.Width)
                {
                    batch.Draw(bg, new Vector2(x, y) + pos, null, Color.Pink, 0, Vector2.Zero, 1, 0, 1f);
                }
            }
        }

        public void update(Vector2 camMove)
        {
            if (scroll)
            {
                // Scrolling adds the full velocity on every call. At width 256 and X velocity -3,
                // pos.X reaches -258 after 86 calls, exceeds the width, and snaps back to 0.
                pos += velocity;
                if (Math.Abs(pos.X) > bg.Width)
                {
                    pos.X = 0;
                }

                if (Math.Abs(pos.Y) > bg.Height)
                {
                    pos.Y = 0;
                }
            }

            // Parallax uses only the sign of camMove, never its size. A positive component adds
            // the velocity, a negative one subtracts it, and zero leaves that axis unchanged. If
            // scroll is also on, both shifts apply in the same call.
            if (parallax)
            {
                if (camMove.X > 0)
                {
                    pos.X += velocity.X;
                }
                else if (camMove.X < 0)
                {
                    pos.X -= velocity.X;
                }

                if (camMove.Y > 0)
                {
                    pos.Y += velocity.Y;
                }
                else if (camMove.Y < 0)
                {
                    pos.Y -= velocity.Y;
                }

                if (Math.Abs(pos.X) > bg.Width)
                {
                    pos.X = 0;
                }

                if (Math.Abs(pos.Y) > bg.Height)
                {
                    pos.Y = 0;
                }
            }
        }
    }
}
