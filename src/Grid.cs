/*
 * Manages a square board at a fixed screen spot. load splits the board texture into
 * numColumns×numColumns cell rectangles and creates one warning marker per column. Mouse positions
 * drive addTile, destroyTile, upgradeTile and the selectTileToMove/moveTile pair, which find a
 * cell through calcGridPos or tile hitboxes and edit the shared tiles list. SelectRandomCols
 * lights the warnings of chosen columns; MoveRandomCols flags tiles in those columns to move, then
 * chooses again. update drops tiles that left the board once they have shrunk away. load must run
 * first, since hitBox and the cell rectangles are set there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Flatlands
{
    class Grid
    {
        const int DEFAULT_COLUMNS = 3;
        const int DEFAULT_TILES = 9;

        public Rectangle hitBox;
        /// <summary>
        /// Board top-left in screen pixels. Every cell rectangle and warning position is offset
        /// from it.
        /// </summary>
        private Vector2 pos = new Vector2(200, 75);
        private Rectangle gridHitBox;
        private Texture2D tex;
        private List<Tiles.Tile> tiles = new List<Tiles.Tile>();
        private List<Tiles.Warning> warnings = new List<Tiles.Warning>();
        /// <summary>
        /// Column indices chosen by SelectRandomCols and consumed by MoveRandomCols; the list never
        /// holds duplicates.
        /// </summary>
        private List<int> selectedColumns = new List<int>();
        /// <summary>
        /// Cell rectangles in row-major order: index = row * numColumns + column.
        /// </summary>
        private List<Rectangle> hitBoxes = new List<Rectangle>();
        private int numColumns = DEFAULT_COLUMNS;
        private int numTiles = DEFAULT_TILES;

        /// <summary>
        /// Set by selectTileToMove and read by moveTile, which relies on that call having happened
        /// and the index still pointing at the chosen tile.
        /// </summary>
        private int tileToMoveIndex = 0;
        private Tiles.Tile tileToMove = null;
  

        public Grid() { }

        public void load(ContentManager content)
        {
            tex = content.Load<Texture2D>("Tiles\\biggrid");

            hitBox.X = (int)pos.X;
            hitBox.Y = (int)pos.Y;
            hitBox.Width = tex.Width;
            hitBox.Height = tex.Height;

            // Integer division splits the texture evenly. A 300×300 texture with 3 columns gives
            // 100×100 cells, and any remainder pixels belong to no cell.
            gridHitBox.Width = tex.Width / numColumns;
            gridHitBox.Height = tex.Height / numColumns;

            for (int i = 0; i < numColumns; i++)
            {
                for (int j = 0; j < numColumns; j++)
                {
                    // The outer i is the row and the inner j is the column. With pos 200,75 and
                    // 100-pixel cells, i=1, j=2 gives a cell at 400,175.
                    hitBoxes.Add(new Rectangle((int)pos.X + gridHitBox.Width * j, (int)pos.Y + gridHitBox.Height * i, gridHitBox.Width, gridHitBox.Height));
                }

                // One warning is created per column, 100 pixels above the board at that column's
                // x.
                Tiles.Warning temp = new Tiles.Warning(new Vector2(pos.X + gridHitBox.Width * i, pos.Y - 100));
                temp.load(content);
                warnings.Add(temp);
            }
        }

        public void draw(SpriteBatch batch)
        {
            batch.Draw(tex, pos, null, Color.Pink, 0, new Vector2(0), 1, 0, 0);

            foreach (Tiles.Warning w in warnings)
            {
                w.draw(batch);
            }

            foreach (Tiles.Tile t in tiles)
            {
                t.draw(batch);
            }
        }

        public void update(GameTime gameTime)
        {
            // The index loop lets a removal step i back, so the following tile is not skipped.
            for (int i = 0; i < tiles.Count; i++)
            {
                tiles[i].update(gameTime);

                //Updated bound check
                if(!hitBox.Intersects(tiles[i].hitBox))
                {
                    // A tile that left the board is only marked dead. It keeps drawing and
                    // updating until its scale reaches zero or below, and then it is removed.
                    tiles[i].dead = true;
                }
                
               //Updated bound check accommodation for destruction sequence
               if (tiles[i].dead && tiles[i].scale <= 0)
                {
                    tiles.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// Places the given tile in the cell under the mouse. The tile's earlier position is
        /// restored whenever placement is refused: for a point off the board, a full list, or
        /// overlap with any existing tile.
        /// </summary>
        public bool addTile(Tiles.Tile tile, Vector2 mousePos, ContentManager content)
        {
            bool validPlacement = false;

            Vector2 temp = tile.Position; // save current position
            if (tiles.Count > numTiles || !hitBox.Contains(mousePos)) { tile.Position = temp; return validPlacement; }

            int insertIndex = -1;

            tile.load(content);
            // calcGridPos returns Vector2.Zero when the point hits no cell, so a click off the
            // board is refused above.
            tile.Position = calcGridPos(new Rectangle((int)mousePos.X, (int)mousePos.Y, 1, 1));
            foreach (Tiles.Tile t in tiles)
            {
                if (tile.hitBox.Intersects(t.hitBox)) { tile.Position = temp; return validPlacement; }
            }
            // An empty list inserts at 0. Below numTiles, the new tile goes just before the
            // current last entry. Once full, the last null entry found is used; if there is none,
            // the index stays -1 and placement fails.
            if (tiles.Count == 0) insertIndex = 0;
            else if (tiles.Count < numTiles) insertIndex = tiles.Count - 1;
            else
            {
                for (int i = 0; i < tiles.Count; i++)
                {
                    if (tiles[i] == null)
                    {
                        insertIndex = i;
                    }
                }
            }
            if (insertIndex >= 0)
            {
                tiles.Insert(insertIndex, tile);
                validPlacement = true;
            }


            if (!validPlacement) tile.Position = temp;

            return validPlacement;
        }

        /// <summary>
        /// Same placement rules as the overload above, but with a freshly created default tile, so
        /// a refusal has nothing to restore.
        /// </summary>
        public bool addTile(Vector2 mousePos, ContentManager content)
        {
            bool validPlacement = false;
            if (tiles.Count > numTiles || !hitBox.Contains(mousePos)) { return validPlacement; }

            int insertIndex = -1;

            Tiles.Tile tile = new Tiles.Tile();
            tile.load(content);
            tile.Position = calcGridPos(new Rectangle((int)mousePos.X, (int)mousePos.Y, 1, 1));
            foreach (Tiles.Tile t in tiles)
            {
                if (tile.hitBox.Intersects(t.hitBox)) { return validPlacement; }
            }
            if (tiles.Count == 0) insertIndex = 0;
            else if (tiles.Count < numTiles) insertIndex = tiles.Count - 1;
            else
            {
                for (int i = 0; i < tiles.Count; i++)
                {
                    if (tiles[i] == null)
                    {
                        insertIndex = i;
                    }
                }
            }
            if (insertIndex >= 0)
            {
                tiles.Insert(insertIndex, tile);
                validPlacement = true;
            }
            return validPlacement;
        }

        /// <summary>
        /// Removes the first tile under the 1×1 mouse rectangle. The break right after Remove is
        /// required, because continuing a foreach over a modified List throws.
        /// </summary>
        public bool destroyTile(Vector2 mousePos)
        {
            bool success = false;

            Rectangle mouseRect = new Rectangle((int)mousePos.X, (int)mousePos.Y, 1, 1);
            foreach (Tiles.Tile t in tiles)
            {
                if (t.hitBox.Intersects(mouseRect))
                {
                    tiles.Remove(t);
                    success = true;
                    break;
                }
            }
            return success;
        }

        /// <summary>
        /// Only the first tile hit is examined. If it is not upgradeable, the method returns false
        /// without looking further.
        /// </summary>
        public bool upgradeTile(Vector2 mousePos, ContentManager content)
        {
            bool success = false;

            Rectangle mouseRect = new Rectangle((int)mousePos.X, (int)mousePos.Y, 1, 1);
            foreach (Tiles.Tile t in tiles)
            {
                if (t.hitBox.Intersects(mouseRect))
                {
                    if (t.upgradeable)
                    {
                        t.upgrade(content);
                        success = true;
                    }
                    break;
                }
            }
            return success;
        }

        /// <summary>
        /// Records both the reference and the index of the first tile under the mouse, for moveTile
        /// to use.
        /// </summary>
        public bool selectTileToMove(Vector2 mousePos)
        {
            bool success = false;
            Rectangle mouseRect = new Rectangle((int)mousePos.X, (int)mousePos.Y, 1, 1);
            for (int i = 0; i < tiles.Count;i++)
            {
                if (tiles[i].hitBox.Intersects(mouseRect))
                {
                    tileToMove = tiles[i];
                    tileToMoveIndex = i;
                    success = true;
                    break;
                }
            }
            return success;
        }

        /// <summary>
        /// Requires the mouse on the board and the target cell orthogonally next to the selected
        /// tile. If another tile is under the point, an upgradeable source replaces it with a new
        /// tile built from its tile value; both are downgraded, and the source is removed if its
        /// downgrade returns false. A non-upgradeable source takes the occupant's place, and the
        /// occupant is removed. For an empty cell, an upgradeable source spawns a downgraded copy
        /// there if it survives its own downgrade, or otherwise moves there itself; a
        /// non-upgradeable source simply moves.
        /// </summary>
        public bool moveTile(Vector2 mousePos, ContentManager content)
        {
            bool success = false;

            Rectangle mouseRect = new Rectangle((int)mousePos.X, (int)mousePos.Y, 1, 1);
            Vector2 tileToMovePos = calcGridPos(mouseRect);
            // The target box uses the selected tile's size, placed at the target cell's corner.
            Rectangle tileToMoveHitBox = new Rectangle((int)tileToMovePos.X, (int)tileToMovePos.Y, tiles[tileToMoveIndex].hitBox.Width, tiles[tileToMoveIndex].hitBox.Height);
            if (hitBox.Intersects(mouseRect) && checkValid(tiles[tileToMoveIndex].hitBox, tileToMoveHitBox))
            {

                for (int i = 0; i < tiles.Count;i++ )
                {
                    if (tiles[i].hitBox.Intersects(mouseRect) && i != tileToMoveIndex)
                    {
                        if (tiles[tileToMoveIndex].upgradeable)
                        {
                            Tiles.Tile newTile = new Tiles.Tile(tileToMove.tile);
                            newTile.load(content);
                            newTile.Position = tiles[i].Position;
                            tiles[i] = newTile;
                            tiles[i].downgrade(content);
                            bool keep = tiles[tileToMoveIndex].downgrade(content);
                            if (!keep)
                            {
                                tiles.RemoveAt(tileToMoveIndex);
                            }
                            success = true;
                            break;
                        }
                        else
                        {
                            tiles[tileToMoveIndex].Position = tiles[i].Position;
                            tiles.RemoveAt(i);
                            i--;
                            success = true;
                            break;
                        }
                        
                    }
                }
                if (!success)
                {
                    if (tiles[tileToMoveIndex].upgradeable)
                    {
                        Tiles.Tile newTile = new Tiles.Tile(tileToMove.tile);
                        newTile.load(content);
                        newTile.Position = tileToMovePos;
                        newTile.downgrade(content);
                        bool keep = tiles[tileToMoveIndex].downgrade(content);
                        if(keep)
                        {
                            tiles.Add(newTile);
                        }
                        else
                        {
                            tiles[tileToMoveIndex].Position = tileToMovePos;
                        }
                        
                        
                        success = true;
                    }
                    else
                    {

                        tiles[tileToMoveIndex].Position = tileToMovePos;
                        success = true;
                    }
                }
            }
            return success;
        }

        // Check if rectangle is next to another one in the style of a Von Neumann neighborhood
        public bool checkValid(Rectangle rect, Rectangle target)
        {
            bool check = false;
            Rectangle top = new Rectangle(rect.X, rect.Y - rect.Height, rect.Width, rect.Height);
            Rectangle bottom = new Rectangle(rect.X, rect.Y + rect.Height, rect.Width, rect.Height);
            Rectangle left = new Rectangle(rect.X - rect.Width, rect.Y, rect.Width, rect.Height);
            Rectangle right = new Rectangle(rect.X + rect.Width, rect.Y, rect.Width, rect.Height);

            if (top.Intersects(target) || bottom.Intersects(target) || left.Intersects(target) || right.Intersects(target))
            {
                check = true;
            }

            return check;
        }

        public void moveColumn(int col)
        {
           List<Tiles.Tile> tempList;

            Rectangle colRect = hitBoxes[col];
            // col indexes hitBoxes, so values 0 to numColumns-1 name first-row cells, whose X is
            // the column's X. Only tiles whose hitbox X equals it exactly are flagged.
            tempList = tiles.FindAll(temp => temp.hitBox.X == colRect.X);
            foreach (Tiles.Tile tempTile in tempList)
            {
                tempTile.move = true;
            }
        }

        // Randomly select column/s
        public void SelectRandomCols()
        {
            selectedColumns.Clear();

            foreach (Tiles.Warning w in warnings)
            {
                w.clear();
            }

            Random random = new Random();

            // Next(0, 11) yields 0 to 10. Values 0–5 choose one column (6 in 11), 6–9 choose two
            // (4 in 11), and 10 chooses three (1 in 11).
            int numberGen = random.Next(0, 11);
            if (numberGen > 5 && numberGen <= 9) numberGen = 2;
            else if (numberGen == 10) numberGen = 3;
            else numberGen = 1;

            int randomNum = 0;
            for (int i = 0; i < numberGen; i++)
            {
                randomNum = random.Next(0, numColumns);
                while (selectedColumns.Contains(randomNum)) randomNum = random.Next(0, numColumns);
                selectedColumns.Add(randomNum);
                // All warnings were cleared above, so this toggle always turns the chosen ones on.
                warnings[randomNum].toggle();
            }
        }

        

        // Move random column/s
        public void MoveRandomCols()
        {
            // Moves the columns chosen at the previous call, then picks and lights the next set,
            // so warnings show one step ahead.
            foreach (int index in selectedColumns)
            {
                moveColumn(index);
            }

            SelectRandomCols();
        }

        /// <summary>
        /// Returns the top-left of the first cell whose overlap with hit is exactly 1×1, which for
        /// a 1×1 hit is the cell containing it. With the cells above, point 250,80 gives 200,75. No
        /// hit gives Vector2.Zero.
        /// </summary>
        public Vector2 calcGridPos(Rectangle hit)
        {
            Vector2 temp = Vector2.Zero;
            foreach (Rectangle tempRect in hitBoxes)
            {
                Rectangle intersect = Rectangle.Intersect(tempRect, hit);
                if (intersect.Width == 1 && intersect.Height == 1)
                {
                    temp.X = tempRect.X;
                    temp.Y = tempRect.Y;
                    break;
                }
            }
            return temp;
        }

        public WorldInfo getInfo()
        {
            WorldInfo temp;
            temp.Population = 0;
            temp.Nature = 0;
            temp.Culture = 0;

            foreach (Tiles.Tile tempTile in tiles)
            {
                // Dead tiles count for nothing, even while they are still shrinking on the board.
                if (tempTile.dead)
                {
                    continue;
                }
                temp.Population += tempTile.Population;
                temp.Nature += tempTile.Nature;
                temp.Culture += tempTile.Culture;
            }
            return temp;
        }

        public void reset()
        {
            // Only tiles are cleared; the selected columns and lit warnings stay as they are.
            tiles.Clear();
        }
    }
}
