/*
 * A modal dialog that shows a move count and asks the player for a name. The caller sets Moves,
 * shows the dialog, and reads PlayerName after it returns OK. The Add button carries
 * DialogResult.OK and is also the AcceptButton, so both Enter and a click close the dialog with
 * OK.
 */
namespace Talrorel.Misc.Scramble.Unscramble
{
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Talrorel.Misc.VCS;

/**
 * <summary> A form for entering a high score player name. </summary>
 *
 * <para> @(#)$Id: HighScoreName.cs,v 1.1 2003/07/12 01:55:39 Exp $ </para>
 */
public class HighScoreName : Form, IVersioned {
	private System.Windows.Forms.Label lblText;
	private System.Windows.Forms.Label lblName;
	private System.Windows.Forms.TextBox txtName;
	private System.Windows.Forms.Button btnAdd;

	private System.ComponentModel.Container components = null;

/**
 * <summary> Instantiate a HighScoreName object. </summary>
 */
public HighScoreName()
{
	InitializeComponent();
}

public virtual string VCSTag { get {
	return "$Talrorel: cs/misc/Scramble/Unscramble/HighScoreName.cs,v 1.1 2003/07/12 01:55:39 jdoe Exp $";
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
	this.lblText = new System.Windows.Forms.Label();
	this.lblName = new System.Windows.Forms.Label();
	this.txtName = new System.Windows.Forms.TextBox();
	this.btnAdd = new System.Windows.Forms.Button();
	this.SuspendLayout();
	// 
	// lblText
	// 
	this.lblText.Location = new System.Drawing.Point(16, 16);
	this.lblText.Name = "lblText";
	this.lblText.Size = new System.Drawing.Size(256, 40);
	this.lblText.TabIndex = 0;
	// 
	// lblName
	// 
	this.lblName.Location = new System.Drawing.Point(16, 72);
	this.lblName.Name = "lblName";
	this.lblName.Size = new System.Drawing.Size(152, 16);
	this.lblName.TabIndex = 1;
	this.lblName.Text = "Enter your name:";
	// 
	// txtName
	// 
	this.txtName.Location = new System.Drawing.Point(16, 96);
	this.txtName.Name = "txtName";
	this.txtName.Size = new System.Drawing.Size(264, 20);
	this.txtName.TabIndex = 2;
	this.txtName.Text = "Unknown Player";
	// 
	// btnAdd
	// 
	this.btnAdd.DialogResult = System.Windows.Forms.DialogResult.OK;
	this.btnAdd.Location = new System.Drawing.Point(72, 136);
	this.btnAdd.Name = "btnAdd";
	this.btnAdd.Size = new System.Drawing.Size(104, 32);
	this.btnAdd.TabIndex = 3;
	this.btnAdd.Text = "Add high score!";
	// 
	// HighScoreName
	// 
	this.AcceptButton = this.btnAdd;
	this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
	this.ClientSize = new System.Drawing.Size(292, 173);
	this.Controls.AddRange(new System.Windows.Forms.Control[] {this.btnAdd, this.txtName, this.lblName, this.lblText});
	this.Name = "HighScoreName";
	this.Text = "Congratulations!";
	this.Load += new EventHandler(HighScoreName_Load);
	this.ResumeLayout(false);

}

private void HighScoreName_Load(object sender, EventArgs e)
{
	// Selecting the prefilled "Unknown Player" first means the player's first keystroke replaces
	// it.
	txtName.SelectAll();
	txtName.Focus();
}

/**
 * <summary> Set the value of the "moves" label. </summary>
 */
public int Moves { set {
	// lblText has no text of its own, so Moves must be set before showing; for example, 42 gives
	// "With 42 moves, you achieved a high score entry!".
	lblText.Text = String.Format("Congratulations!\r\n" +
	    "With {0} moves, you achieved a high score entry!", value);
} }

/**
 * <summary> Retrieve the player's name. </summary>
 */
public string PlayerName { get {
	// Returns the box text as typed, untrimmed and possibly empty.
	return txtName.Text;
} }

} // HighScoreName
} // namespace Talrorel.Misc.Scramble.Unscramble
