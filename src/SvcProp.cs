/*
 * Shows the web service URL from a SvcProperties object in a small modal dialog and hands back a
 * new SvcProperties holding the typed URL. OK and Cancel set the dialog result, and Enter and
 * Escape press them through AcceptButton and CancelButton, so a caller can check the result before
 * reading Properties.
 */
namespace Talrorel.Misc.Scramble.Unscramble
{
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Talrorel.Misc.VCS;

/**
 * <summary> A dialog for editing the web service connection properties. </summary>
 */
public class SvcProp : Form, IVersioned {
	private System.Windows.Forms.Label lblUrl;
	private System.Windows.Forms.TextBox txtUrl;
	private System.Windows.Forms.Button btnOK;
	private System.Windows.Forms.Button btnCancel;

	private System.ComponentModel.Container components = null;

/**
 * <summary> Instantiate a SvcProp object showing the given properties. </summary>
 */
public SvcProp(SvcProperties prop)
{
	InitializeComponent();
	txtUrl.Text = prop.Url;
}

public virtual string VCSTag { get {
	return "$Talrorel: cs/misc/Scramble/Unscramble/SvcProp.cs,v 1.1 $";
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
	this.lblUrl = new System.Windows.Forms.Label();
	this.txtUrl = new System.Windows.Forms.TextBox();
	this.btnOK = new System.Windows.Forms.Button();
	this.btnCancel = new System.Windows.Forms.Button();
	this.SuspendLayout();
	// 
	// lblUrl
	// 
	this.lblUrl.Location = new System.Drawing.Point(16, 16);
	this.lblUrl.Name = "lblUrl";
	this.lblUrl.Size = new System.Drawing.Size(152, 16);
	this.lblUrl.TabIndex = 0;
	this.lblUrl.Text = "Web service URL:";
	// 
	// txtUrl
	// 
	this.txtUrl.Location = new System.Drawing.Point(16, 40);
	this.txtUrl.Name = "txtUrl";
	this.txtUrl.Size = new System.Drawing.Size(360, 20);
	this.txtUrl.TabIndex = 1;
	this.txtUrl.Text = "";
	// 
	// btnOK
	// 
	this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
	this.btnOK.Location = new System.Drawing.Point(200, 80);
	this.btnOK.Name = "btnOK";
	this.btnOK.Size = new System.Drawing.Size(80, 23);
	this.btnOK.TabIndex = 2;
	this.btnOK.Text = "OK";
	// 
	// btnCancel
	// 
	this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
	this.btnCancel.Location = new System.Drawing.Point(296, 80);
	this.btnCancel.Name = "btnCancel";
	this.btnCancel.Size = new System.Drawing.Size(80, 23);
	this.btnCancel.TabIndex = 3;
	this.btnCancel.Text = "Cancel";
	// 
	// SvcProp
	// 
	this.AcceptButton = this.btnOK;
	this.CancelButton = this.btnCancel;
	this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
	this.ClientSize = new System.Drawing.Size(392, 117);
	this.Controls.AddRange(new System.Windows.Forms.Control[] {this.btnCancel, this.btnOK, this.txtUrl, this.lblUrl});
	this.Name = "SvcProp";
	this.Text = "Connect to the puzzle service";
	this.ResumeLayout(false);

}

/**
 * <summary> The connection properties as edited. </summary>
 */
public SvcProperties Properties { get {
	// A fresh object is built each time, so only the URL carries over; its service object stays
	// null until Create() is called on it.
	SvcProperties prop = new SvcProperties();
	prop.Url = txtUrl.Text;
	return prop;
} }

} // SvcProp
} // namespace Talrorel.Misc.Scramble.Unscramble
