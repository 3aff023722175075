/*
 * Unit tests of the board model and the high-score table, with no web service involved. Board
 * builds a puzzle from blank fragments. The tests move the hole about, check that off-board moves
 * throw and leave the board as it was, and check that scrambling keeps the board solvable. The
 * last test drives SCHighScores through delegates backed by an in-memory list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Talrorel.Data.ConnectionUtil;
using Talrorel.Drawing.Scramble;
using Xunit;

public class PuzzleTests
{
    static SCPuzzle Board(int rows, int cols)
    {
        var fragments = new Image[rows, cols];
        for (int y = 0; y < rows; y++)
            for (int x = 0; x < cols; x++)
                fragments[y, x] = new Bitmap(4, 4);
        var puzzle = new SCPuzzle();
        puzzle.BuildPuzzle(new SCImageData { name = "board", rows = rows, cols = cols }, fragments);
        return puzzle;
    }

    [Fact]
    public void MovingTheHoleAwayAndBackRestoresTheOrder()
    {
        var puzzle = Board(2, 3);
        Assert.True(puzzle.IsOrdered());
        // The hole starts bottom-right at column cols-1 = 2, row rows-1 = 1; X and Y read as
        // (column, row).
        Assert.Equal((2, 1), (puzzle.X, puzzle.Y));

        puzzle.Move(SCDir.DIR_UP);
        Assert.Equal((2, 0), (puzzle.X, puzzle.Y));
        // Moving up swaps the hole with the piece above it, so cell [1,2] now holds fragment
        // (column 2, row 0).
        Assert.Equal((2, 0), (puzzle.Pieces[1, 2].imx, puzzle.Pieces[1, 2].imy));
        Assert.False(puzzle.IsOrdered());

        // Left and right cancel out, and down undoes the first move up.
        puzzle.Move(SCDir.DIR_LEFT);
        puzzle.Move(SCDir.DIR_RIGHT);
        puzzle.Move(SCDir.DIR_DOWN);
        Assert.True(puzzle.IsOrdered());
    }

    [Fact]
    public void AMoveOffTheBoardThrowsAndChangesNothing()
    {
        var puzzle = Board(2, 2);
        foreach (var dir in new[] { SCDir.DIR_DOWN, SCDir.DIR_RIGHT })
            Assert.Throws<InvalidOperationException>(() => puzzle.Move(dir));
        // Neighbour fails before any swap, so a refused move leaves the hole and the order
        // untouched.
        Assert.Equal((1, 1), (puzzle.X, puzzle.Y));
        Assert.True(puzzle.IsOrdered());

        puzzle.Move(SCDir.DIR_UP);
        puzzle.Move(SCDir.DIR_LEFT);
        foreach (var dir in new[] { SCDir.DIR_UP, SCDir.DIR_LEFT })
            Assert.Throws<InvalidOperationException>(() => puzzle.Move(dir));
        Assert.Equal((0, 0), (puzzle.X, puzzle.Y));
    }

    [Fact]
    public void ScrambleKeepsTheBoardSolvable()
    {
        var puzzle = Board(3, 4);
        // Scramble counts only legal moves, so exactly 37 swaps happen.
        puzzle.Scramble(37);
        var tiles = new List<int>();
        for (int y = 0; y < 3; y++)
            for (int x = 0; x < 4; x++)
                tiles.Add(puzzle.Pieces[y, x].imy * 4 + puzzle.Pieces[y, x].imx);
        Assert.Equal(Enumerable.Range(0, 12), tiles.OrderBy(t => t));
        // Fragment 11 (row 2, column 3) is the hole's own, and every move carries it along with
        // the hole.
        Assert.Equal(11, tiles[puzzle.Y * 4 + puzzle.X]);
        // Every move of the hole is one swap, so the permutation's parity is that of the hole's distance from home.
        int inversions = 0;
        for (int i = 0; i < 12; i++)
            for (int j = i + 1; j < 12; j++)
                if (tiles[i] > tiles[j])
                    inversions++;
        // Example: a hole at column 1, row 0 gives (3-1+2-0)%2 = 0, so the inversion count must be
        // even.
        Assert.Equal((3 - puzzle.X + 2 - puzzle.Y) % 2, inversions % 2);
        // Neither Move nor Scramble touches the move counter.
        Assert.Equal(0, puzzle.Moves);
    }

    [Fact]
    public void HighScoresKeepTheBestOfEachGrid()
    {
        var store = new List<SCScore>();
        var high = new SCHighScores();
        // New ids are 100 plus the store size, so a fifth entry gets 104.
        high.AddScoreDlg = (ref SCScore sc, Connection conn) => { sc.id = store.Count + 100; store.Add(sc); return sc.id; };
        high.DeleteScoreDlg = (sc, conn) => store.RemoveAll(s => s.id == sc.id);
        high.ListAllScoresDlg = conn => store.ToArray();
        high.Rows = 3;
        high.Columns = 4;
        high.ScoreNum = 3;
        var day = new DateTime(2003, 7, 12);
        SCScore Score(int id, int rows, int cols, int moves, int days) =>
            new SCScore { id = id, name = "p" + id, rows = rows, cols = cols, moves = moves, date = day.AddDays(days) };
        // Score 2 is a 4x3 grid and is ignored; scores 3 and 4 tie on 20 moves, and 4 has the
        // earlier date.
        store.AddRange(new[] { Score(1, 3, 4, 40, 0), Score(2, 4, 3, 5, 0), Score(3, 3, 4, 20, 2), Score(4, 3, 4, 20, 1) });

        Assert.Equal(new[] { 4, 3, 1 }, high.SelectTop().Select(s => s.id));
        Assert.True(high.IsHighScore(39));
        // The table is full and its worst score is 40, so only fewer moves than 40 can enter; a
        // tie does not.
        Assert.False(high.IsHighScore(40));

        // The grid becomes 104, 4, 3, 1; with ScoreNum 3, index 3 (score 1) is deleted, and score
        // 2 on the other grid stays.
        high.UpdateScore(Score(0, 3, 4, 10, 3));
        Assert.Equal(new[] { 104, 4, 3 }, high.SelectTop().Select(s => s.id));
        Assert.Equal(new[] { 2, 3, 4, 104 }, store.Select(s => s.id).OrderBy(i => i));

        high.ScoreNum = 4;
        // Three entries against a limit of four leave the table short, so any move count enters.
        Assert.True(high.IsHighScore(1000));
    }
}
