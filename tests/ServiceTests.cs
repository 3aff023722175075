/*
 * Runs the puzzle service as a separate process on localhost:8080 and tests the client against it
 * through PuzzleData. The fixture starts the process once for the test class and waits until the
 * port answers. Each test then builds a client from default SvcProperties, whose URL points at
 * that port. One test builds a game in a subclass of the main window from fetched fragments and
 * clicks a piece. The other drives a HighScores form's table against the service's score list.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using Talrorel.Drawing.Scramble;
using Talrorel.Misc.Scramble.Unscramble;
using Xunit;

// Starts the puzzle service stand-in (built with the solution) for these tests and ends it afterwards.
public class PuzzleServiceFixture : IDisposable
{
    /// <summary>
    /// The compile-time caller path puts Root one folder above this file, so the service and image
    /// paths do not depend on the working directory.
    /// </summary>
    public readonly string Root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Here()), ".."));
    readonly Process service;

    static string Here([CallerFilePath] string path = "") => path;

    public PuzzleServiceFixture()
    {
        service = Process.Start(new ProcessStartInfo("dotnet", "stubs/PuzzleService/bin/Debug/net10.0/PuzzleService.dll") { WorkingDirectory = Root, UseShellExecute = false });
        // Polls up to 150 times, 200 ms apart, about 30 seconds; if the port never answers, the
        // constructor still returns and the tests fail on their first call.
        for (int i = 0; i < 150; i++)
        {
            try { new TcpClient("localhost", 8080).Close(); return; }
            catch (SocketException) { Thread.Sleep(200); }
        }
    }

    public void Dispose()
    {
        if (!service.HasExited)
            service.Kill();
    }
}

public class ServiceTests : IClassFixture<PuzzleServiceFixture>
{
    readonly PuzzleServiceFixture fixture;
    readonly PuzzleData svc;

    public ServiceTests(PuzzleServiceFixture fixture)
    {
        this.fixture = fixture;
        var prop = new SvcProperties();
        prop.Create();
        svc = prop.PuzzleData;
    }

    // The main window, with the connection dialog and the chooser left out.
    class Board : Unscramble
    {
        protected override bool HaveService() => false;

        public SCPuzzle NewGame(PuzzleData service, SCImageData image)
        {
            svc = service;
            imagedata = image;
            BuildPuzzle();
            ClearBoxen();
            ResizeForPuzzle();
            DisplayPuzzle();
            return puzzle;
        }

        /// <summary>
        /// Passes the cell's box as sender, as a real click would; boxen is indexed [row, column],
        /// like the board.
        /// </summary>
        public void ClickBox(int x, int y) => BoxClick(boxen[y, x], EventArgs.Empty);
        public bool BoxShown(int x, int y) => boxen[y, x].Visible;
    }

    [Fact]
    public void ANewGameIsBuiltFromTheFragmentsAndAPieceBesideTheHoleMoves()
    {
        var image = svc.ListImages().Single(i => i.name == "harbour");
        Assert.Equal("harbour (3x4)", image.ToString());
        var full = Image.FromFile(Path.Combine(fixture.Root, "stubs/PuzzleService/images/harbour.3x4.png"));

        using (var board = new Board())
        {
            board.Show();
            var puzzle = board.NewGame(svc, image);
            // The service cuts each fragment by integer division, width/4 by height/3; [2,3] is
            // the bottom-right fragment.
            Assert.Equal(new Size(full.Width / 4, full.Height / 3), puzzle.Image.Image.Pieces[2, 3].Size);

            // The hole is at column 3, row 2, so clicking the box to its left moves the hole there
            // and counts one move.
            board.ClickBox(2, 2);
            Assert.Equal((2, 2, 1), (puzzle.X, puzzle.Y, puzzle.Moves));
            Assert.False(board.BoxShown(2, 2));
            Assert.True(board.BoxShown(3, 2));
        }
    }

    class Scores : HighScores
    {
        public SCHighScores High => high;
    }

    [Fact]
    public void AScoreBeyondTheBestIsDeletedFromTheService()
    {
        using (var form = new Scores())
        {
            form.Service = svc;
            var high = form.High;
            // An unusual 7x9 grid keeps these scores apart from any others in the service's shared
            // list.
            high.Rows = 7;
            high.Columns = 9;
            high.ScoreNum = 2;
            // With ScoreNum 2, the third score, 20, pushes 30 to index 2 of the sorted grid, and
            // 30 is deleted.
            foreach (int moves in new[] { 30, 10, 20 })
                high.UpdateScore(new SCScore { name = "p" + moves, picture = "harbour", rows = 7, cols = 9, moves = moves, date = DateTime.Now });

            Assert.Equal(new[] { 10, 20 }, high.SelectTop().Select(s => s.moves));
            // Checks that the delete reached the service itself, not just the table's own view.
            Assert.DoesNotContain(svc.ListAllScores(), s => s.rows == 7 && s.cols == 9 && s.moves == 30);
        }
    }
}
