/*
 * Exercises Grid's rules on fresh boards, each loaded on the shared game's thread and kept apart
 * from the game's own board. The tests cover building only on empty cells, destroying, upgrading
 * to the top kind, moving or splitting by kind, pushing a column off and resetting. Helpers
 * address cells by column and row, stack upgrades onto a build, count a cell's tiles by destroying
 * them, and advance time in frames of 1/60 s. Totals from getInfo are checked against each kind's
 * Population, Nature and Culture.
 */
using System;
using Microsoft.Xna.Framework;
using Flatlands.Tiles;
using Xunit;

namespace Flatlands.Tests
{
    // Kinds' Population: Village 1, Town 4, City 9.
    [Collection("Game")]
    public class GridTests
    {
        readonly GameFixture fixture;

        public GridTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        // A loaded board, handed to the test on the game's thread.
        void WithGrid(Action<Grid> test)
        {
            fixture.Run(() =>
            {
                Grid grid = new Grid();
                grid.load(fixture.game.Content);
                test(grid);
            });
        }

        static Vector2 Cell(int col, int row)
        {
            // Treats cells as 100 px apart, starting from (250, 125): Cell(1, 1) is (350, 225).
            return new Vector2(250 + 100 * col, 125 + 100 * row);
        }

        // Builds at a cell and upgrades it up to the given kind.
        void Put(Grid grid, int col, int row, TileType kind)
        {
            Assert.True(grid.addTile(Cell(col, row), fixture.game.Content));
            // Upgrades once per kind above Village: none for Village, one for Town, two for City.
            // The upgrade results are not checked.
            for (int i = 0; i < (int)kind; i++)
                grid.upgradeTile(Cell(col, row), fixture.game.Content);
        }

        // Counts the tiles on a cell by destroying them.
        static int Clear(Grid grid, int col, int row)
        {
            int count = 0;
            // Each successful call removes one tile, so the count shows whether more than one tile
            // sits on the cell.
            while (grid.destroyTile(Cell(col, row)))
                count++;
            return count;
        }

        static void Step(Grid grid, double seconds)
        {
            // Runs seconds * 60 frames of 1/60 s each: Step(0.9) runs 54 frames and Step(3) runs
            // 180.
            for (int i = 0; i < seconds * 60; i++)
                grid.update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1.0 / 60)));
        }

        [Fact]
        public void BuildsOnlyOnEmptyCells()
        {
            WithGrid(grid =>
            {
                Assert.True(grid.addTile(Cell(1, 1), fixture.game.Content));
                Assert.False(grid.addTile(Cell(1, 1), fixture.game.Content));
                // (100, 100) lies left of and above Cell(0, 0), off the board, and is refused.
                Assert.False(grid.addTile(new Vector2(100, 100), fixture.game.Content));
                Assert.Equal(1, grid.getInfo().Population);
                // A lone Village gives Population 1 and Nature 3.
                Assert.Equal(3, grid.getInfo().Nature);
                Assert.Equal(1, Clear(grid, 1, 1));
            });
        }

        [Fact]
        public void DestroysTheTileUnderThePointOnly()
        {
            WithGrid(grid =>
            {
                Put(grid, 0, 0, TileType.Village);
                Put(grid, 1, 0, TileType.Village);
                // An empty cell gives false; the Village on Cell(1, 0) survives, leaving
                // Population 1.
                Assert.False(grid.destroyTile(Cell(2, 0)));
                Assert.True(grid.destroyTile(Cell(0, 0)));
                Assert.False(grid.destroyTile(Cell(0, 0)));
                Assert.Equal(1, grid.getInfo().Population);
            });
        }

        [Fact]
        public void UpgradesUpToTheTopKind()
        {
            WithGrid(grid =>
            {
                Put(grid, 0, 0, TileType.Village);
                Assert.True(grid.upgradeTile(Cell(0, 0), fixture.game.Content));
                Assert.Equal(4, grid.getInfo().Population);
                Assert.True(grid.upgradeTile(Cell(0, 0), fixture.game.Content));
                Assert.Equal(9, grid.getInfo().Population);
                Assert.Equal(5, grid.getInfo().Culture);
                Assert.False(grid.upgradeTile(Cell(0, 0), fixture.game.Content));
                Assert.Equal(9, grid.getInfo().Population);
                // Upgrading an empty cell fails.
                Assert.False(grid.upgradeTile(Cell(1, 0), fixture.game.Content));
            });
        }

        [Fact]
        public void MovesByKind()
        {
            WithGrid(grid =>
            {
                // The lowest kind moves to an empty neighbour.
                Put(grid, 0, 0, TileType.Village);
                Assert.True(grid.selectTileToMove(Cell(0, 0)));
                Assert.True(grid.moveTile(Cell(1, 0), fixture.game.Content));
                // The Clear counts show the tile has left Cell(0, 0) and now sits alone on Cell(1,
                // 0).
                Assert.Equal(0, Clear(grid, 0, 0));
                Assert.Equal(1, Clear(grid, 1, 0));

                // A higher kind splits: one kind lower on both cells.
                Put(grid, 0, 1, TileType.Town);
                Assert.True(grid.selectTileToMove(Cell(0, 1)));
                Assert.True(grid.moveTile(Cell(0, 2), fixture.game.Content));
                // A Town (4) became two Villages (1 + 1).
                Assert.Equal(2, grid.getInfo().Population);
                Assert.Equal(1, Clear(grid, 0, 2));

                // A cell that is not next to it: nothing.
                Assert.True(grid.selectTileToMove(Cell(0, 1)));
                // A cell two columns away and a diagonal neighbour are both refused, so the
                // Village stays on Cell(0, 1).
                Assert.False(grid.moveTile(Cell(2, 1), fixture.game.Content));
                Assert.False(grid.moveTile(Cell(1, 2), fixture.game.Content));
                Assert.Equal(1, Clear(grid, 0, 1));

                // The top kind replaces the tile it lands on.
                Put(grid, 1, 1, TileType.City);
                Put(grid, 2, 1, TileType.Town);
                Assert.True(grid.selectTileToMove(Cell(1, 1)));
                Assert.True(grid.moveTile(Cell(2, 1), fixture.game.Content));
                // Population 9 is the City alone: the Town it landed on is gone, and the City's
                // old cell is empty.
                Assert.Equal(9, grid.getInfo().Population);
                Assert.Equal(0, Clear(grid, 1, 1));
                Assert.Equal(1, Clear(grid, 2, 1));
            });
        }

        [Fact]
        public void SplitOntoAnOccupiedCellLeavesOneTileOnEach()
        {
            WithGrid(grid =>
            {
                Put(grid, 0, 0, TileType.Town);
                Put(grid, 1, 0, TileType.City);
                Assert.True(grid.selectTileToMove(Cell(0, 0)));
                Assert.True(grid.moveTile(Cell(1, 0), fixture.game.Content));
                // Population 2 is two Villages: the City on the target cell is replaced by the
                // split's second half, not added to.
                Assert.Equal(2, grid.getInfo().Population);
                Assert.Equal(1, Clear(grid, 0, 0));
                Assert.Equal(1, Clear(grid, 1, 0));
            });
        }

        [Fact]
        public void PushedColumnSlidesOffAndIsRemoved()
        {
            WithGrid(grid =>
            {
                Put(grid, 0, 0, TileType.Village);
                Put(grid, 0, 2, TileType.Village);
                Put(grid, 1, 0, TileType.Town);
                grid.moveColumn(0);

                // The lower tile is off the board, dead and shrinking: no longer in the totals.
                Step(grid, 0.9);
                // Tiles slide at 200 px a second, so after 0.9 s a pushed tile has moved 180 px.
                // The total of 5 is one Village plus the Town in column 1.
                Assert.Equal(5, grid.getInfo().Population);

                // Gone from the whole column, below the board too; the other column stays.
                Step(grid, 3);
                // Scans x = 250 every 10 px, from above the top row to far below the board;
                // nothing left in the column can be destroyed.
                for (int y = 75; y < 1000; y += 10)
                    Assert.False(grid.destroyTile(new Vector2(250, y)));
                Assert.Equal(1, Clear(grid, 1, 0));
            });
        }

        [Fact]
        public void ResetClearsTheBoard()
        {
            WithGrid(grid =>
            {
                Put(grid, 0, 0, TileType.Town);
                Put(grid, 2, 2, TileType.Village);
                grid.reset();
                Assert.Equal(0, grid.getInfo().Population);
                // The cleared cell accepts a new tile again.
                Assert.True(grid.addTile(Cell(0, 0), fixture.game.Content));
            });
        }
    }
}
