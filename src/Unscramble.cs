/*
 * Runs a sliding-picture puzzle in a Windows Forms window whose pieces come from a remote service.
 * The form makes sure it has a service connection, lets the player pick an image, downloads one
 * fragment per grid cell, builds and scrambles an SCPuzzle, and lays out one PictureBox per cell
 * in a panel that the form resizes to fit. Clicking a box next to the blank cell moves it and
 * updates the move count. Once the pieces are back in order, the high scores are shown. The
 * inprogress flag is set only after a puzzle is displayed and cleared on abort or solve, and it
 * decides whether starting over or exiting asks for confirmation.
 */
namespace Talrorel.Misc.Scramble.Unscramble {
using Talrorel.Misc.VCS;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Talrorel.Drawing.Scramble;


/**
 * The primary (main) class.
 */
public class Unscramble: Form, IVersioned {
	/**
	 * Standard Windows Forms Designer variable.
	 */
	private System.ComponentModel.Container components = null;
	private MainMenu mainMenu1;
	private MenuItem miPuzzle;
	private MenuItem miPuzzleExit;
	private MenuItem miHelp;
	private MenuItem miHelpAbout;
	private MenuItem miPuzzleConn;

	/**
	 * The connection properties.
	 */
	protected SvcProperties prop;

	private Button btnNew;
	private MenuItem miPuzzleNew;
	/// <summary>
	/// Holds the grid of picture boxes; ResizeForPuzzle sets its size from the piece sizes of each
	/// new puzzle.
	/// </summary>
	private Panel pnlPuzzle;

	/**
	 * The web service interface object.
	 */
	protected PuzzleData svc;

	/**
	 * Is a game currently in progress?
	 */
	protected bool inprogress;

	/**
	 * The image being used in the puzzle.
	 */
	protected SCImageData imagedata;

	/**
	 * The puzzle.
	 */
	protected SCPuzzle puzzle;

	/**
	 * Various offsets for the form resizing.
	 */
	protected int offBtnX, offBtnY, offFormX, offFormY, offMovesX, offMovesY;

	/**
	 * The number of moves made.
	 */
	private System.Windows.Forms.Label lblMoves;
	private MenuItem miHigh;
	private Button btnHigh;

	/**
	 * The picture boxes in which we display the puzzle.
	 */
	protected PictureBox[,] boxen;


	/**
	 * Create the primary (main) form and perform basic initialization.
	 */
	public Unscramble() {
		// InitializeComponent must run first, because GatherResizeInfo reads the designer
		// positions of the panel, button and label to compute the offsets that ResizeForPuzzle
		// reapplies later.
		InitializeComponent();

		prop = new SvcProperties();
		svc = null;
		inprogress = false;
		imagedata = new SCImageData();
		imagedata.id = -1;
		puzzle = null;
		boxen = null;

		GatherResizeInfo();
		// Asks for connection settings at start-up; the result is ignored here because
		// btnNew_Click calls HaveService again before each game.
		HaveService();
	}

	/**
	 * Return a version control system tag.
	 *
	 * @return a string containing a version control system tag.
	 */
	public virtual string VCSTag {
		get {
			return "$Talrorel: cs/misc/Scramble/Unscramble/Unscramble.cs,v 1.5 2003/07/12 01:55:39 jdoe Exp $";
		}
	}

	/**
	 * Clean up any resources being used.
	 */
	protected override void Dispose(bool disposing) {
		if(disposing && components != null) {
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	#region Windows Form Designer generated code
	/**
	 * Required method for Designer support -- do not modify
	 * the contents of this method with the code editor.
	 */
	private void InitializeComponent() {
		this.mainMenu1 = new System.Windows.Forms.MainMenu();
		this.miPuzzle = new System.Windows.Forms.MenuItem();
		this.miPuzzleConn = new System.Windows.Forms.MenuItem();
		this.miPuzzleNew = new System.Windows.Forms.MenuItem();
		this.miPuzzleExit = new System.Windows.Forms.MenuItem();
		this.miHelp = new System.Windows.Forms.MenuItem();
		this.miHelpAbout = new System.Windows.Forms.MenuItem();
		this.btnNew = new System.Windows.Forms.Button();
		this.pnlPuzzle = new System.Windows.Forms.Panel();
		this.lblMoves = new System.Windows.Forms.Label();
		this.miHigh = new System.Windows.Forms.MenuItem();
		this.btnHigh = new System.Windows.Forms.Button();
		this.SuspendLayout();
		// 
		// mainMenu1
		// 
		this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				this.miPuzzle,
																				this.miHigh,
																				this.miHelp});
		// 
		// miPuzzle
		// 
		this.miPuzzle.Index = 0;
		this.miPuzzle.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				 this.miPuzzleConn,
																				 this.miPuzzleNew,
																				 this.miPuzzleExit});
		this.miPuzzle.Text = "Puzzle";
		// 
		// miPuzzleConn
		// 
		this.miPuzzleConn.Index = 0;
		this.miPuzzleConn.Text = "Connect...";
		this.miPuzzleConn.Click += new System.EventHandler(this.miPuzzleConn_Click);
		// 
		// miPuzzleNew
		// 
		this.miPuzzleNew.Index = 1;
		this.miPuzzleNew.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
		this.miPuzzleNew.Text = "&New game";
		this.miPuzzleNew.Click += new System.EventHandler(this.miPuzzleNew_Click);
		// 
		// miPuzzleExit
		// 
		this.miPuzzleExit.Index = 2;
		this.miPuzzleExit.Shortcut = System.Windows.Forms.Shortcut.CtrlW;
		this.miPuzzleExit.Text = "E&xit";
		this.miPuzzleExit.Click += new System.EventHandler(this.miPuzzleExit_Click);
		// 
		// miHelp
		// 
		this.miHelp.Index = 2;
		this.miHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																			   this.miHelpAbout});
		this.miHelp.Text = "Help";
		// 
		// miHelpAbout
		// 
		this.miHelpAbout.Index = 0;
		this.miHelpAbout.Text = "About Unscramble...";
		this.miHelpAbout.Click += new System.EventHandler(this.miHelpAbout_Click);
		// 
		// btnNew
		// 
		this.btnNew.Location = new System.Drawing.Point(560, 8);
		this.btnNew.Name = "btnNew";
		this.btnNew.Size = new System.Drawing.Size(88, 23);
		this.btnNew.TabIndex = 0;
		this.btnNew.Text = "New game";
		this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
		// 
		// pnlPuzzle
		// 
		this.pnlPuzzle.Location = new System.Drawing.Point(8, 8);
		this.pnlPuzzle.Name = "pnlPuzzle";
		this.pnlPuzzle.Size = new System.Drawing.Size(528, 296);
		this.pnlPuzzle.TabIndex = 1;
		// 
		// lblMoves
		// 
		this.lblMoves.AutoSize = true;
		this.lblMoves.Location = new System.Drawing.Point(560, 288);
		this.lblMoves.Name = "lblMoves";
		this.lblMoves.Size = new System.Drawing.Size(55, 13);
		this.lblMoves.TabIndex = 2;
		this.lblMoves.Text = "No moves";
		// 
		// miHigh
		// 
		this.miHigh.Index = 1;
		this.miHigh.Text = "High scores";
		this.miHigh.Click += new System.EventHandler(this.miHigh_Click);
		// 
		// btnHigh
		// 
		this.btnHigh.Location = new System.Drawing.Point(560, 48);
		this.btnHigh.Name = "btnHigh";
		this.btnHigh.Size = new System.Drawing.Size(88, 23);
		this.btnHigh.TabIndex = 3;
		this.btnHigh.Text = "High scores";
		this.btnHigh.Click += new System.EventHandler(this.btnHigh_Click);
		// 
		// Unscramble
		// 
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		this.ClientSize = new System.Drawing.Size(656, 313);
		this.Controls.AddRange(new System.Windows.Forms.Control[] {
																	  this.btnHigh,
																	  this.lblMoves,
																	  this.pnlPuzzle,
																	  this.btnNew});
		this.Menu = this.mainMenu1;
		this.Name = "Unscramble";
		this.Text = "Unscramble!";
		this.ResumeLayout(false);

	}
	#endregion

	/**
	 * The main macro-method.
	 */
	[STAThread]
	static void Main() {
		Application.Run(new Unscramble());
	}

	/**
	 * Establish a connection to the web service.
	 */
	private void miPuzzleConn_Click(object sender, EventArgs e) {
		// Unlike HaveService, this always shows the settings dialog, even when a service exists.
		// Cancelling keeps the current service, while a failure clears svc so the next new game
		// asks again.
		try {
			SvcProp f;

			f = new SvcProp(prop);
			if(f.ShowDialog() != DialogResult.OK)
				return;

			prop = f.Properties;
			prop.Create();
			svc = prop.PuzzleData;
		} catch(Exception err) {
			MessageBox.Show("An error occurred: " + err.Message, "Error creating the web service", MessageBoxButtons.OK, MessageBoxIcon.Error);
			svc = null;
		}
	}

	/**
	 * Close the application.
	 */
	private void miPuzzleExit_Click(object sender, EventArgs e) {
		// Confirmation is asked only while a game is in progress; answering No keeps the window
		// open.
		if(inprogress && !ConfirmAbort())
			return;

		this.Close();
	}

	/**
	 * Show what the program is, with its version control system tag.
	 */
	private void miHelpAbout_Click(object sender, EventArgs e) {
		MessageBox.Show("Unscramble, a sliding-picture puzzle.\n\n" + VCSTag, "About Unscramble", MessageBoxButtons.OK, MessageBoxIcon.Information);
	}

	/**
	 * A wrapper for the btnNew_Click() method.
	 */
	private void miPuzzleNew_Click(object sender, EventArgs e) {
		btnNew_Click(sender, null);
	}

	/**
	 * Confirm that the user wants to abort the current game.
	 *
	 * @return true if we can abort.
	 */
	protected virtual bool ConfirmAbort() {
		DialogResult res;

		res = MessageBox.Show("Are you sure you want to abort the current game?",
			"Game in progress!", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
		return(res == DialogResult.Yes);
	}

	/**
	 * Display a puzzle browser.
	 */
	private void btnNew_Click(object sender, EventArgs e) {
		if(inprogress) {
			if(!ConfirmAbort())
				return;
			// Once the abort is confirmed, the old game no longer counts as in progress, even if
			// the service check or the chooser below is cancelled or fails. The flag is set again
			// only after a new puzzle is on screen.
			inprogress = false;
		}

		if(!HaveService())
			return;

		try {
			PuzzleChoose f;

			f = new PuzzleChoose();
			f.Service = svc;
			if(f.ShowDialog() != DialogResult.OK)
				return;

			imagedata = f.ImageData;
			BuildPuzzle();
			// The scramble count comes from the grid size: 3 rows by 4 columns give 3 * 4 * 3 + 1
			// = 37.
			puzzle.Scramble(puzzle.Image.Image.Rows * puzzle.Image.Image.Columns * 3 + 1);
			lblMoves.Text = "No moves";

			// Old boxes are removed before resizing and displaying because the new grid may differ
			// in shape or piece size; with boxen null, DisplayPuzzle creates a fresh set.
			ClearBoxen();
			ResizeForPuzzle();
			DisplayPuzzle();
		} catch(Exception err) {
			MessageBox.Show("Error: " + err.Message, "Error choosing a puzzle", MessageBoxButtons.OK, MessageBoxIcon.Error);
			return;
		}
		inprogress = true;
	}

	/**
	 * Establish connection information and a connection to the remote
	 * service.
	 *
	 * @return true if we have a service to use.
	 */
	protected virtual bool HaveService() {
		try {
			SvcProp f;

			if(svc != null)
				return true;

			f = new SvcProp(prop);
			if(f.ShowDialog() != DialogResult.OK)
				return false;

			prop = f.Properties;
			prop.Create();
			svc = prop.PuzzleData;
		} catch(Exception err) {
			MessageBox.Show("An error occurred: " + err.Message, "Error creating the web service", MessageBoxButtons.OK, MessageBoxIcon.Error);
			svc = null;
		}

		// True only when the settings were accepted and the service was created without error.
		return(svc != null);
	}

	/**
	 * Download the image fragments, create the actual puzzle.
	 */
	protected virtual void BuildPuzzle() {
		Image[,] imageq;
		SCPuzzle p;
		byte[] contents;
		MemoryStream memstr = null;

		try {
			int x, y;

			// Fragments are stored as [row, column], while the service is asked with the column
			// first: GetImageFragment(id, x, y) fills imageq[y, x].
			imageq = new Image[imagedata.rows, imagedata.cols];
			for(y = 0; y < imagedata.rows; y++) {
				for(x = 0; x < imagedata.cols; x++) {
					contents = svc.GetImageFragment(imagedata.id, x, y);
					memstr = new MemoryStream(contents, false);
					// The outer Bitmap copies the decoded image so the copy no longer depends on
					// the MemoryStream, which is closed right after, or on the decoded Bitmap.
					using(Bitmap decoded = new Bitmap(memstr))
						imageq[y, x] = new Bitmap(decoded);
					// Nulling memstr after closing it tells the finally block there is nothing
					// left to close; if a download or decode fails mid-loop, the finally closes
					// the stream that was open then.
					memstr.Close();
					memstr = null;
				}
			}

			p = new SCPuzzle();
			p.DisableDB = true;
			p.BuildPuzzle(imagedata, imageq);
			// puzzle is replaced only after the whole grid has downloaded and built, so a failure
			// leaves the previous puzzle object in place.
			puzzle = p;
		} finally {
			if(memstr != null) {
				try {
					memstr.Close();
				} catch {
				}
			}
		}
	}

	/**
	 * Display the just-created puzzle, including correct placement of the
	 * piece borders.
	 */
	protected virtual void DisplayPuzzle() {
		bool ordered;
		int x, y;

		// boxen is null on first use or after ClearBoxen, so boxes are built here for the current
		// grid.
		if(boxen == null)
			CreateBoxen();

		ordered = puzzle.IsOrdered();
		for(y = 0; y < imagedata.rows; y++) {
			for(x = 0; x < imagedata.cols; x++) {
				// The box at grid position (y, x) shows the image piece whose home cell is
				// recorded in puzzle.Pieces[y, x] as imy and imx, so the picture follows the
				// scrambled order.
				boxen[y, x].Image = puzzle.Image.Image.Pieces[puzzle.Pieces[y, x].imy, puzzle.Pieces[y, x].imx];
				// The blank cell at (puzzle.X, puzzle.Y) stays hidden while unsolved; once the
				// puzzle is ordered, every box is shown so the full image appears.
				if(x == puzzle.X && y == puzzle.Y && !ordered)
					boxen[y, x].Visible = false;
				else
					boxen[y, x].Visible = true;
			}
		}
	}

	/**
	 * Clear the picture boxes stored in the 'boxen' 2D array.
	 */
	protected virtual void ClearBoxen() {
		if(boxen == null)
			return;
		int i, j;

		for(j = 0; j <= boxen.GetUpperBound(0); j++)
			for(i = 0; i <= boxen.GetUpperBound(1); i++)
				if(boxen[j, i] != null) {
					boxen[j, i].Visible = false;
					boxen[j, i].Image = null;
					// Each box is removed from the panel and disposed, and the array is then
					// dropped so DisplayPuzzle rebuilds it.
					this.pnlPuzzle.Controls.Remove(boxen[j, i]);
					boxen[j, i].Dispose();
					boxen[j, i] = null;
				}
		boxen = null;
	}

	/**
	 * Actually create the picture boxen!
	 */
	protected virtual void CreateBoxen() {
		int x, y, xoff, yoff;
		PictureBox[,] newb;

		newb = new PictureBox[imagedata.rows, imagedata.cols];

		// Boxes start 2 pixels in from the panel's Top and Left and sit 2 pixels apart. With the
		// designer panel at (8, 8), the first box is at (10, 10), and a 100-pixel-wide piece puts
		// the next box at Left 112.
		yoff = pnlPuzzle.Top + 2;

		PictureBox box = new PictureBox();
		for(y = 0; y < imagedata.rows; y++) {
			xoff = pnlPuzzle.Left + 2;
			for(x = 0; x < imagedata.cols; x++) {
				box = new PictureBox();
				// The name encodes column then row, and BoxClick parses it back with a regex to
				// find the clicked cell, so this format and that pattern must match.
				box.Name = String.Format("pzpic_{0}_{1}", x, y);
				box.Visible = false;
				box.Height = puzzle.Image.Image.Pieces[y, x].Height;
				box.Width = puzzle.Image.Image.Pieces[y, x].Width;
				box.Image = puzzle.Image.Image.Pieces[y, x];
				box.Click += new EventHandler(BoxClick);
				box.Top = yoff;
				box.Left = xoff;
				pnlPuzzle.Controls.Add(box);
				box.Visible = true;
				xoff += box.Image.Width + 2;

				newb[y, x] = box;
			}
			// The row step takes the height of the last box created in the row.
			yoff += box.Image.Height + 2;
		}
		boxen = newb;
	}

	/**
	 * A box has been clicked, move the picture pieces if needed and repaint.
	 */
	protected virtual void BoxClick(object sender, EventArgs args) {
		PictureBox box;
		int x, y, xp, yp;
		Regex r;
		Match m;
		SCDir dir;

		box = sender as PictureBox;
		if(box == null) {
			Control c;

			c = sender as Control;
			MessageBox.Show("Error: should have clicked a box, clicked a " + sender.GetType().FullName + " named " + (c == null? "(unknown)": c.Name) + " instead!", "Click handler error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			return;
		}

		// Parses column and row from names like pzpic_2_1, which gives x = 2 and y = 1.
		r = new Regex("^pzpic_(\\d+)_(\\d+)$");
		m = r.Match(box.Name);
		if(m == null || m.Groups == null || m.Groups.Count != 3) {
			MessageBox.Show("Error: could not parse PictureBox name " + box.Name, "Could not parse PictureBox name", MessageBoxButtons.OK, MessageBoxIcon.Error);
			return;
		}
		x = Int32.Parse(m.Groups[1].Value);
		y = Int32.Parse(m.Groups[2].Value);
		xp = puzzle.X;
		yp = puzzle.Y;

		// The direction names the side of the blank cell (xp, yp) where the clicked box sits. With
		// the blank at (2, 2), clicking (2, 1) gives DIR_UP and clicking (3, 2) gives DIR_RIGHT.
		// Diagonal or distant boxes are rejected, and no move is counted.
		if(x == xp && y == yp - 1)
			dir = SCDir.DIR_UP;
		else if(x == xp && y == yp + 1)
			dir = SCDir.DIR_DOWN;
		else if(x == xp - 1 && y == yp)
			dir = SCDir.DIR_LEFT;
		else if(x == xp + 1 && y == yp)
			dir = SCDir.DIR_RIGHT;
		else {
			MessageBox.Show("Invalid move...", "Bad move, no cookie!", MessageBoxButtons.OK, MessageBoxIcon.Error);
			return;
		}

		// After the move the clicked cell becomes the blank, so its box is hidden and given the
		// piece now recorded there. The box at the old blank position is refreshed and shown.
		puzzle.Move(dir);
		puzzle.Moves++;
		lblMoves.Text = String.Format("{0} move{1}", puzzle.Moves, (puzzle.Moves == 1)? "": "s");
		box.Visible = false;
		box.Image = puzzle.Image.Image.Pieces[puzzle.Pieces[y, x].imy, puzzle.Pieces[y, x].imx];
		boxen[yp, xp].Image = puzzle.Image.Image.Pieces[puzzle.Pieces[yp, xp].imy, puzzle.Pieces[yp, xp].imx];
		boxen[yp, xp].Visible = true;
		// On a solve, the clicked box, which is the final blank, is shown again so the whole
		// picture is visible before the high scores appear.
		if(puzzle.IsOrdered()) {
			box.Visible = true;
			PuzzleSolved();
		}
	}

	/**
	 * The puzzle has been solved, display high scores, blah-blah...
	 */
	protected virtual void PuzzleSolved() {
		// Cleared before the dialog, so even if showing the scores fails, a new game or exit no
		// longer asks to abort.
		inprogress = false;
		try {
			HighScores f;

			f = new HighScores();
			f.Service = svc;
			f.Puzzle = puzzle;
			// Scored is set only here; btnHigh_Click opens the same dialog without it.
			f.Scored = true;
			f.ShowDialog();
		} catch(Exception err) {
			MessageBox.Show("Error: " + err.Message, "High score display error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

	}

	/**
	 * Gather the information needed to properly resize the window.
	 */
	protected virtual void GatherResizeInfo() {
		// With the designer layout these come to offBtnX = 560 - 536 = 24, offBtnY = 0, offMovesX
		// = 24 and offMovesY = 288 - 304 = -16.
		offBtnX = this.btnNew.Left - this.pnlPuzzle.Right;
		offBtnY = this.btnNew.Top - this.pnlPuzzle.Top;
		offFormX = this.Width - this.pnlPuzzle.Right;
		offFormY = this.Height - this.pnlPuzzle.Bottom;
		offMovesX = this.lblMoves.Left - this.pnlPuzzle.Right;
		offMovesY = this.lblMoves.Top - this.pnlPuzzle.Bottom;
	}

	/// <summary>
	/// Sizes the panel to the puzzle and moves the form edges, the buttons and the moves label by
	/// the offsets from GatherResizeInfo. Width uses the first row's pieces and height the first
	/// column's, each piece plus 10, with a 10-pixel margin on top. For example, three 100-pixel
	/// columns give 3 * 110 + 10 = 340; with the panel at Left 8 that is 348, so btnNew moves to
	/// 348 + 24 = 372.
	/// </summary>
	protected virtual void ResizeForPuzzle() {
		int movX, movY;
		int i;
		int width, height, offFormWidth, offFormHeight;

		movX = 0;
		for(i = 0; i < imagedata.cols; i++)
			movX += puzzle.Image.Image.Pieces[0, i].Width + 10;

		movY = 0;
		for(i = 0; i < imagedata.rows; i++)
			movY += puzzle.Image.Image.Pieces[i, 0].Height + 10;

		width = movX + 10;
		height = movY + 10;
		offFormWidth = this.pnlPuzzle.Left + width;
		offFormHeight = this.pnlPuzzle.Top + height;

		this.Width = offFormWidth + this.offFormX;
		this.Height = offFormHeight + this.offFormY;
		this.btnNew.Left = offFormWidth + this.offBtnX;
		this.btnNew.Top = this.pnlPuzzle.Top + this.offBtnY;
		// btnHigh follows btnNew only horizontally; its Top stays as designed.
		this.btnHigh.Left = this.btnNew.Left;

		this.lblMoves.Left = offFormWidth + this.offMovesX;
		this.lblMoves.Top = offFormHeight + this.offMovesY;

		this.pnlPuzzle.Width = width;
		this.pnlPuzzle.Height = height;
	}

	/**
	 * A wrapper for the btnHigh_Click() method.
	 */
	private void miHigh_Click(object sender, EventArgs e) {
		btnHigh_Click(sender, null);
	}

	/**
	 * Display information about the top-ranked scorers.
	 */
	private void btnHigh_Click(object sender, EventArgs e) {
		HighScores f;

		f = new HighScores();
		f.Service = svc;
		// Without a current puzzle, the dialog is given only the service.
		if(puzzle != null)
			f.Puzzle = puzzle;
		f.ShowDialog();
	}
}

} // namespace Talrorel.Misc.Scramble.Unscramble
