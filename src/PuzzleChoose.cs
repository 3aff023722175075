namespace Talrorel.Misc.Scramble.Unscramble
{
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

using Talrorel.Drawing.Scramble;
using Talrorel.Misc.VCS;

/**
 * <summary> A dialog that allows the player to choose a puzzle. </summary>
 *
 * <para> @(#)$Id: PuzzleChoose.cs,v 1.1 2003/07/11 22:16:38 Exp $ </para>
 */
public class PuzzleChoose : Form, IVersioned {
	private System.Windows.Forms.ListView lvPuzzles;
	private System.Windows.Forms.Button btnOK;
	private System.Windows.Forms.Button btnCancel;
	private System.Windows.Forms.Button btnRefresh;

	protected PuzzleData svc;
	protected SCImageData[] images;
	protected SCImageData chosendata;

	private System.ComponentModel.Container components = null;

/**
 * <summary> Instantiate a PuzzleChoose object. </summary>
 */
public PuzzleChoose()
{
	InitializeComponent();
	svc = null;
	images = null;
	// A placeholder with id -1 stands for "nothing chosen", so ImageID reads -1 after Cancel.
	chosendata = new SCImageData();
	chosendata.id = -1;
}

public virtual string VCSTag { get {
	return "$Talrorel: cs/misc/Scramble/Unscramble/PuzzleChoose.cs,v 1.1 2003/07/11 22:16:38 jdoe Exp $";
} }

protected override void Dispose( bool disposing )
{
	if( disposing )
	{
		if(components != null)
			components.Dispose();
	}
	base.Dispose( disposing );
}

private void InitializeComponent()
{
	this.lvPuzzles = new System.Windows.Forms.ListView();
	this.btnOK = new System.Windows.Forms.Button();
	this.btnCancel = new System.Windows.Forms.Button();
	this.btnRefresh = new System.Windows.Forms.Button();
	this.SuspendLayout();
	// 
	// lvPuzzles
	// 
	this.lvPuzzles.Location = new System.Drawing.Point(16, 24);
	this.lvPuzzles.Name = "lvPuzzles";
	this.lvPuzzles.Size = new System.Drawing.Size(424, 304);
	this.lvPuzzles.TabIndex = 0;
	// 
	// btnOK
	// 
	this.btnOK.Location = new System.Drawing.Point(472, 24);
	this.btnOK.Name = "btnOK";
	this.btnOK.Size = new System.Drawing.Size(88, 23);
	this.btnOK.TabIndex = 1;
	this.btnOK.Text = "OK";
	this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
	// 
	// btnCancel
	// 
	this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
	this.btnCancel.Location = new System.Drawing.Point(472, 64);
	this.btnCancel.Name = "btnCancel";
	this.btnCancel.Size = new System.Drawing.Size(88, 23);
	this.btnCancel.TabIndex = 2;
	this.btnCancel.Text = "Cancel";
	// 
	// btnRefresh
	// 
	this.btnRefresh.Location = new System.Drawing.Point(472, 104);
	this.btnRefresh.Name = "btnRefresh";
	this.btnRefresh.Size = new System.Drawing.Size(88, 23);
	this.btnRefresh.TabIndex = 3;
	this.btnRefresh.Text = "Refresh...";
	this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
	// 
	// PuzzleChoose
	// 
	this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
	this.ClientSize = new System.Drawing.Size(584, 421);
	this.Controls.Add(this.btnRefresh);
	this.Controls.Add(this.btnCancel);
	this.Controls.Add(this.btnOK);
	this.Controls.Add(this.lvPuzzles);
	this.Name = "PuzzleChoose";
	this.Text = "Choose a puzzle";
	this.Load += new EventHandler(PuzzleChoose_Load);
	this.ResumeLayout(false);

}

private void PuzzleChoose_Load(object sender, EventArgs e)
{
	btnRefresh_Click(sender, null);
}

private void btnRefresh_Click(object sender, EventArgs e)
{
	bool started = false;
	MemoryStream str = null;

	try {
		// Service must be set before the form loads; otherwise this call throws and the error box
		// is shown.
		// Kept apart from images until every thumbnail is in, so a failed download leaves images
		// matching the items still shown.
		SCImageData[] listed = svc.ListImages();
		Image[] viewimg = new Image[listed.Length];
		ImageList list = new ImageList();
		for(int i = 0; i < listed.Length; i++) {
			byte[] data = svc.GetImageThumbnail(listed[i].id);
			// Each thumbnail stream is closed as soon as it is used; the outer Bitmap copy keeps
			// the image valid after the stream and the decoded Bitmap are gone.
			str = new MemoryStream(data, false);
			using(Bitmap decoded = new Bitmap(str))
				viewimg[i] = new Bitmap(decoded);
			str.Close();
			// Clearing the reference stops the finally block from closing an already closed
			// stream.
			str = null;
			list.Images.Add(viewimg[i]);
		}
		lvPuzzles.BeginUpdate();
		// EndUpdate runs only if BeginUpdate did, so a failed download leaves the list untouched.
		started = true;	
		images = listed;
		lvPuzzles.LargeImageList = list;
		lvPuzzles.SmallImageList = null;
		lvPuzzles.Items.Clear();
		// The item index matches the images array index, which btnOK_Click relies on to map the
		// selection back.
		for(int i = 0; i < images.Length; i++) 
			lvPuzzles.Items.Add(images[i].ToString(), i);
	}
	catch(Exception e1) {
		MessageBox.Show("Error: " + e1.Message, 
		    "Error retrieving the image data",
		    MessageBoxButtons.OK, MessageBoxIcon.Error);
	}
	finally {
		if(str != null)
			try { str.Close(); } catch { }
		if(started) {
			lvPuzzles.EndUpdate();
			lvPuzzles.View = View.LargeIcon;
		}
	}
}

private void btnOK_Click(object sender, EventArgs e)
{
	if(lvPuzzles.SelectedItems.Count != 1) {
		MessageBox.Show("You must select a puzzle!", 
		    "Select a puzzle to play",
		    MessageBoxButtons.OK, MessageBoxIcon.Error);
		// None keeps the dialog open: the OK button has no DialogResult of its own, as Mono closes a
		// dialog once it is set, even when it is reset; it is set below, when a puzzle is chosen.
		this.DialogResult = DialogResult.None;
		return;
	}
	chosendata = images[lvPuzzles.SelectedItems[0].Index];
	this.DialogResult = DialogResult.OK;
}

/**
 * <summary> The data service being used. </summary>
 */
public PuzzleData Service { get {
	return svc;
} set {
	svc = value;
} }

/**
 * <summary> The ID number of the puzzle that was selected. </summary>
 */
public int ImageID { get {
	return chosendata.id;
} }

/**
 * <summary> The puzzle data that was selected. </summary>
 */
public SCImageData ImageData { get {
	return chosendata;
} }

} // PuzzleChoose
} // namespace Talrorel.Misc.Scramble.Unscramble
