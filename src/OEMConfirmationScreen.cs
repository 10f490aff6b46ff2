using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GUILibraryInterfaces.DialogBox;
using GUILibraryInterfaces.Common.PropertyModel;

namespace Nano3FactorySettings
{
	/// <summary>
	/// Yes/No dialog whose message warns that, once OEM factory settings are in use, no
	/// configuration other than the one in the drive can be saved.
	/// </summary>
	public class OEMConfirmationScreen : PSDialogBoxStandard
	{
		private Label lblConfirmation;
		private PictureBox pictureBox1;

		/// <summary>
		/// Constructor
		/// </summary>
		public OEMConfirmationScreen()
		{
			//required for Windows.Forms Designer support
			InitializeComponent();
			
			// The PS Dialogbox is embedded in a content div with positing absolute, we use the as much
			// space as possible by maximizing the dock - otherwise it will - by default - resize to the minimal
			// wxfwxh size of the children controls.
			this.Dock = DockStyle.Fill;
		}

		#region Component Designer generated code
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.lblConfirmation = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = global::Nano3FactorySettings.Properties.Resources.info;
			this.pictureBox1.Location = new System.Drawing.Point(210, 43);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(47, 50);
			this.pictureBox1.TabIndex = 1;
			this.pictureBox1.TabStop = false;
			// 
			// lblConfirmation
			// 
			this.lblConfirmation.Font = new System.Drawing.Font("Arial", 9F);
			this.lblConfirmation.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblConfirmation.Location = new System.Drawing.Point(43, 116);
			this.lblConfirmation.Name = "lblConfirmation";
			this.lblConfirmation.Size = new System.Drawing.Size(382, 101);
			this.lblConfirmation.TabIndex = 3;
			this.lblConfirmation.Text = "If you are using the OEM factory settings it won\'t be possible to \r\nsave a configu" +
    "ration besides current configuration in the drive";
			this.lblConfirmation.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// OEMConfirmationScreen
			// 
			this.Controls.Add(this.lblConfirmation);
			this.Controls.Add(this.pictureBox1);
			this.DialogBoxStyle = GUILibraryInterfaces.DialogBox.DialogBoxStyle.YesNo;
			this.Name = "OEMConfirmationScreen";
			this.PSBackColor.AttributeName = "";
			this.PSBackColor.AttributeType = "";
			this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
			this.PSVisible.AttributeName = "";
			this.PSVisible.AttributeType = "";
			this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
			this.PSWidgetIdentifer.AttributeName = "";
			this.PSWidgetIdentifer.AttributeType = "";
			this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
			this.Size = new System.Drawing.Size(480, 298);
			this.Controls.SetChildIndex(this.pictureBox1, 0);
			this.Controls.SetChildIndex(this.lblConfirmation, 0);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

	}
}
