/*
 * A dialog that lists the top scores for one grid size, read through SCHighScores. Its add, delete
 * and list delegates are routed to the PuzzleData service, and the connection argument is ignored.
 * The caller sets Service, then Puzzle, which fills Rows and Columns and retrieves at once, and
 * sets Scored after a solved puzzle. On load, a scored puzzle whose move count qualifies prompts
 * for a name, and the score is stored and the table refreshed. Validated text boxes feed the rows,
 * cols and top fields that each retrieval uses.
 */
namespace Talrorel.Misc.Scramble.Unscramble
{
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Talrorel.Misc.VCS;
using Talrorel.Drawing.Scramble;

/**
 * <summary> A dialog to view the high scores. </summary>
 *
 * <para> @(#)$Id: HighScores.cs,v 1.1 2003/07/12 01:55:39 Exp $ </para>
 */
public class HighScores : Form, IVersioned {
	private System.Windows.Forms.Button btnRetrieve;
	private System.Windows.Forms.Label lblRows;
	private System.Windows.Forms.Label lblCols;
	private System.Windows.Forms.Label lblTop;
	private System.Windows.Forms.TextBox txtRows;
	private System.Windows.Forms.TextBox txtCols;
	private System.Windows.Forms.TextBox txtTop;
	private System.Windows.Forms.DataGrid dgScores;
	private System.Windows.Forms.Button btnOK;

	protected PuzzleData svc;
	protected SCPuzzle puzzle;
	protected SCHighScores high;
	protected int rows, cols, top;
	protected bool scored;

	private System.ComponentModel.Container components = null;

/**
 * <summary> Instantiate a HighScores object. </summary>
 */
public HighScores()
{
	InitializeComponent();

	// Each service method below dereferences svc, so Service must be set before high uses any of
	// these delegates.
	high = new SCHighScores();
	high.AddScoreDlg = new SCHighScores.AddScoreDelegate(SvcAddScore);
	high.DeleteScoreDlg = new SCHighScores.DeleteScoreDelegate(SvcDeleteScore);
	high.ListAllScoresDlg = new SCHighScores.ListAllScoresDelegate(SvcListScores);
	// -1 marks rows and columns as unset, so Retrieve refuses to run until Puzzle or a valid entry
	// sets them.
	rows = cols = -1;
	top = 10;
	txtRows.Text = txtCols.Text = String.Empty;
	txtTop.Text = "10";
	scored = false;
}

public virtual string VCSTag { get {
	return "$Talrorel: cs/misc/Scramble/Unscramble/HighScores.cs,v 1.1 2003/07/12 01:55:39 jdoe Exp $";
} }

/**
 * <summary> The data service object. </summary>
 */
public PuzzleData Service { get {
	return svc;
} set {
	svc = value;
} }

/**
 * <summary> The starting puzzle object. </summary>
 */
public SCPuzzle Puzzle { get {
	return puzzle;
} set {
	puzzle = value;
	// puzzle must be non-null; the Rows and Columns setters also update the text boxes before the
	// retrieval below runs with the current top.
	Rows = puzzle.Image.Image.Rows;
	Columns = puzzle.Image.Image.Columns;
	btnRetrieve_Click(this, null);
} }

/**
 * <summary> The number of rows in the retrieved score table. </summary>
 */
public int Rows { get {
	return rows;
} set {
	rows = value;
	txtRows.Text = rows.ToString();
} }

/**
 * <summary> The number of columns in the retrieved score table. </summary>
 */
public int Columns { get {
	return cols;
} set {
	cols = value;
	txtCols.Text = cols.ToString();
} }

/**
 * <summary> The number of scores to retrieve from the table. </summary>
 */
public int ScoreNum { get {
	return top;
} set {
	top = value;
	txtTop.Text = top.ToString();
} }

/**
 * <summary> The flag indicating whether the current puzzle was scored. </summary>
 */
public bool Scored { get {
	return scored;
} set {
	scored = value;
} }

protected override void Dispose( bool disposing )
{
	if( disposing )
	{
		if( components != null )
			components.Dispose();
	}
	base.Dispose( disposing );
}

private void InitializeComponent()
{
	this.btnRetrieve = new System.Windows.Forms.Button();
	this.lblRows = new System.Windows.Forms.Label();
	this.lblCols = new System.Windows.Forms.Label();
	this.lblTop = new System.Windows.Forms.Label();
	this.txtRows = new System.Windows.Forms.TextBox();
	this.txtCols = new System.Windows.Forms.TextBox();
	this.txtTop = new System.Windows.Forms.TextBox();
	this.dgScores = new System.Windows.Forms.DataGrid();
	this.btnOK = new System.Windows.Forms.Button();
	((System.ComponentModel.ISupportInitialize)(this.dgScores)).BeginInit();
	this.SuspendLayout();
	// 
	// btnRetrieve
	// 
	this.btnRetrieve.Location = new System.Drawing.Point(352, 104);
	this.btnRetrieve.Name = "btnRetrieve";
	this.btnRetrieve.Size = new System.Drawing.Size(128, 23);
	this.btnRetrieve.TabIndex = 1;
	this.btnRetrieve.Text = "Retrieve...";
	this.btnRetrieve.Click += new System.EventHandler(this.btnRetrieve_Click);
	// 
	// lblRows
	// 
	this.lblRows.AutoSize = true;
	this.lblRows.Location = new System.Drawing.Point(352, 8);
	this.lblRows.Name = "lblRows";
	this.lblRows.Size = new System.Drawing.Size(36, 13);
	this.lblRows.TabIndex = 2;
	this.lblRows.Text = "Rows:";
	// 
	// lblCols
	// 
	this.lblCols.AutoSize = true;
	this.lblCols.Location = new System.Drawing.Point(352, 40);
	this.lblCols.Name = "lblCols";
	this.lblCols.Size = new System.Drawing.Size(52, 13);
	this.lblCols.TabIndex = 3;
	this.lblCols.Text = "Columns:";
	// 
	// lblTop
	// 
	this.lblTop.AutoSize = true;
	this.lblTop.Location = new System.Drawing.Point(352, 72);
	this.lblTop.Name = "lblTop";
	this.lblTop.Size = new System.Drawing.Size(27, 13);
	this.lblTop.TabIndex = 4;
	this.lblTop.Text = "Top:";
	// 
	// txtRows
	// 
	this.txtRows.Location = new System.Drawing.Point(416, 8);
	this.txtRows.Name = "txtRows";
	this.txtRows.Size = new System.Drawing.Size(64, 20);
	this.txtRows.TabIndex = 5;
	this.txtRows.Text = "";
	this.txtRows.Validating += new CancelEventHandler(this.txt_Validating);
	// 
	// txtCols
	// 
	this.txtCols.Location = new System.Drawing.Point(416, 40);
	this.txtCols.Name = "txtCols";
	this.txtCols.Size = new System.Drawing.Size(64, 20);
	this.txtCols.TabIndex = 6;
	this.txtCols.Text = "";
	this.txtCols.Validating += new CancelEventHandler(this.txt_Validating);
	// 
	// txtTop
	// 
	this.txtTop.Location = new System.Drawing.Point(416, 72);
	this.txtTop.Name = "txtTop";
	this.txtTop.Size = new System.Drawing.Size(64, 20);
	this.txtTop.TabIndex = 7;
	this.txtTop.Text = "";
	this.txtTop.Validating += new CancelEventHandler(this.txt_Validating);
	// 
	// dgScores
	// 
	this.dgScores.AllowSorting = false;
	this.dgScores.DataMember = "";
	this.dgScores.HeaderForeColor = System.Drawing.SystemColors.ControlText;
	this.dgScores.Location = new System.Drawing.Point(8, 8);
	this.dgScores.Name = "dgScores";
	this.dgScores.ReadOnly = true;
	this.dgScores.RowHeadersVisible = false;
	this.dgScores.Size = new System.Drawing.Size(336, 296);
	this.dgScores.TabIndex = 8;
	// 
	// btnOK
	// 
	this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
	this.btnOK.Location = new System.Drawing.Point(352, 272);
	this.btnOK.Name = "btnOK";
	this.btnOK.Size = new System.Drawing.Size(128, 32);
	this.btnOK.TabIndex = 9;
	this.btnOK.Text = "OK";
	// 
	// HighScores
	// 
	this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
	this.ClientSize = new System.Drawing.Size(496, 309);
	this.Controls.Add(this.btnOK);
	this.Controls.Add(this.dgScores);
	this.Controls.Add(this.txtTop);
	this.Controls.Add(this.txtCols);
	this.Controls.Add(this.txtRows);
	this.Controls.Add(this.lblTop);
	this.Controls.Add(this.lblCols);
	this.Controls.Add(this.lblRows);
	this.Controls.Add(this.btnRetrieve);
	this.Name = "HighScores";
	this.Text = "Scramble High Scores";
	this.Load += new EventHandler(HighScores_Load);
	((System.ComponentModel.ISupportInitialize)(this.dgScores)).EndInit();
	this.ResumeLayout(false);

}

private void btnRetrieve_Click(object sender, EventArgs e)
{
	// Zero passes this check; it is only rejected by text-box validation.
	if(rows < 0 || cols < 0 || top < 0) {
		MessageBox.Show("Please enter valid values for rows, columns, and top!",
		    "Invalid rows, cols, top values", MessageBoxButtons.OK,
		    MessageBoxIcon.Error);
		return;
	}

	high.Rows = rows;
	high.Columns = cols;
	high.ScoreNum = top;
	// Rank follows array order, so three returned scores get ranks 1, 2 and 3.
	SCScore[] scores = high.SelectTop();

	DataSet ds = new DataSet();
	ds.Tables.Add("scores");
	ds.Tables[0].Columns.Add("Rank", typeof(int));
	ds.Tables[0].Columns.Add("Name", typeof(string));
	ds.Tables[0].Columns.Add("Moves", typeof(int));
	ds.Tables[0].Columns.Add("Date", typeof(DateTime));
	for(int i = 0; i < scores.Length; i++)
		ds.Tables[0].Rows.Add(new object[] {
		    i+1, scores[i].name, scores[i].moves,
		    scores[i].date });
	dgScores.DataSource = ds;
	dgScores.DataMember = "scores";
}

/* Interfacing with the remote service. */
protected int SvcAddScore(ref SCScore sc, Talrorel.Data.ConnectionUtil.Connection conn)
{
	// The service's id is written back into the caller's SCScore through ref and also returned.
	sc.id = svc.AddScore(sc);
	return sc.id;
}

protected void SvcDeleteScore(SCScore sc, Talrorel.Data.ConnectionUtil.Connection conn)
{
	svc.DeleteScore(sc);
}

protected SCScore[] SvcListScores(Talrorel.Data.ConnectionUtil.Connection conn)
{
	return svc.ListAllScores();
}

private void txt_Validating(object sender, CancelEventArgs e)
{
	TextBox box = sender as TextBox;
	if(box == null)
		return;

	int i;
	try {
		// Unparsable or non-positive text such as "0" or "abc" cancels validation and keeps focus
		// in the box; the field keeps its previous value.
		i = int.Parse(box.Text);
		if(i <= 0)
			throw new Exception("Items must be positive!");
	}
	catch {
		e.Cancel = true;
		return;
	}

	if(box == txtRows)
		rows = i;
	else if(box == txtCols)
		cols = i;
	else if(box == txtTop)
		top = i;
}

private void HighScores_Load(object sender, EventArgs e)
{
	if(!scored)
		return;

	// Cleared before the work so the prompt runs at most once per scored puzzle, even when the
	// update fails.
	scored = false;
	try {
		// Sets high's Rows, Columns and ScoreNum and loads the table before IsHighScore is asked.
		btnRetrieve_Click(sender, null);
		if (!high.IsHighScore(puzzle.Moves))
			return;

		HighScoreName name = new HighScoreName();
		name.Moves = puzzle.Moves;
		if(name.ShowDialog() != DialogResult.OK)
			return;

		SCScore sc = new SCScore();
		sc.name = name.PlayerName;
		sc.picture = puzzle.Image.Image.Name;
		sc.rows = rows;
		sc.cols = cols;
		sc.moves = puzzle.Moves;
		sc.date = DateTime.Now;
		high.UpdateScore(sc);
		// Refreshes again so the new entry shows.
		btnRetrieve_Click(sender, null);
	}
	catch(Exception e1) {
		// Any failure from the service or from a null puzzle lands here; the dialog stays open.
		MessageBox.Show("Error updating the high score table: " + e1.Message,
		    "High score update failed", MessageBoxButtons.OK,
		    MessageBoxIcon.Error);
	}
}

} // HighScores
} // namespace Talrorel.Misc.Scramble.Unscramble
