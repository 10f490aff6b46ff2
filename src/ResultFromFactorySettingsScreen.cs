/*
 * Displays an information message about the outcome of a factory-settings operation, with the info
 * image beside the text and no command buttons. The static ShowModal finds the functions manager
 * element and asks it to display the dialog registered under cResultFromFactorySettingsId,
 * returning nothing. SetUserData copies a string from the first userData entry into the label,
 * except for one exact success sentence.
 */
using System;
using System.Windows.Forms;
using GUILibraryInterfaces.DialogBox;
using GUILibraryInterfaces.Common.PropertyModel;
using ArchitectureLayer.Architecture;
using DD.FM.Architecture;
using System.ComponentModel;

namespace Nano3FactorySettings
{
    /// <summary>
    /// <c>ResultFromFactorySettingsScreen</c> is a <see cref="PSDialogBoxStandard"/>
    /// which shows info about the Nano Factory Setting.
    /// </summary>
    public class ResultFromFactorySettingsScreen : PSDialogBoxStandard
    {
        #region Attributes

        public const string cResultFromFactorySettingsId = "ResultFromFactorySettingsId"; // Screen Identifier
        private const string cFunctionManagerBrickPath = @"ATV12#FunctionModule#FunctionModule.DD.UserFunctions";

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblResultFromFactorySettings;
        private System.Windows.Forms.PictureBox resultPictureBox;
        #endregion Attributes

        /// <summary>
        /// The method <c>ShowModal</c> show this dialog.
        /// </summary>
        /// <param name="kernel"><see cref="IKernel"/> of the application.</param>
        /// <param name="userData">Parameters for the dialog box.</param>
        public static void ShowModal(IKernel kernel, params object[] userData)
        {
            // Unlike the other dialogs' ShowModal, there is no try/catch here, so a failing lookup
            // throws to the caller; a null element simply means nothing is shown.
            FunctionsManagerBrick buildingBrick = kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(cFunctionManagerBrickPath);
            // invoke the function manager instance not kernel.
            if (null != buildingBrick)
            {
                // The array returned by the dialog is discarded, since this screen only informs.
                buildingBrick.DisplayComplexDialogBox(cResultFromFactorySettingsId, userData);
            }
        }

        #region Constructor

        /// <summary>
        /// <para> Initializes an instance of the <c>ResultFromFactorySettingsScreen</c> class. </para>
        /// </summary>
        public ResultFromFactorySettingsScreen()
        {
            InitializeComponent();
            this.Title = Properties.Resources.TITLE_FACTORY_SETTINGS_TITLE_DIALOGBOX;
        }
        #endregion Constructor

        #region Methods

        /// <summary>
        /// <para> Updates the dialog box content using the arguments transmited. </para>
        /// </summary>
        /// <param name="userData">an array of arguments given to the dialog box</param>
        public override void SetUserData(params object[] userData)
        {
            base.SetUserData(userData);

            //Update dialog
            if (userData != null && userData.Length > 0 && userData[0] is string)
            {
                // The comparison is ordinal and case-sensitive, so only this exact sentence is
                // caught. For it, the label keeps the text applied from the resources instead of
                // the English string passed in.
                if (userData[0].ToString().Equals("Return to factory settings is successful."))
                {
                    return;
                }
                // Any other string replaces the label text. A non-string or missing first entry
                // leaves the label unchanged.
                lblResultFromFactorySettings.Text = (string)userData[0];
            }
        }
        #endregion Methods
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ResultFromFactorySettingsScreen));
            this.lblResultFromFactorySettings = new System.Windows.Forms.Label();
            this.resultPictureBox = new System.Windows.Forms.PictureBox();
            ((ISupportInitialize)(this.resultPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // lblResultFromFactorySettings
            // 
            resources.ApplyResources(this.lblResultFromFactorySettings, "lblResultFromFactorySettings");
            this.lblResultFromFactorySettings.Name = "lblResultFromFactorySettings";
            // 
            // resultPictureBox
            // 
            this.resultPictureBox.BackColor = System.Drawing.Color.Transparent;
            this.resultPictureBox.ErrorImage = null;
            this.resultPictureBox.Image = Nano3FactorySettings.Properties.Resources.info;
            resources.ApplyResources(this.resultPictureBox, "resultPictureBox");
            this.resultPictureBox.InitialImage = null;
            this.resultPictureBox.Name = "resultPictureBox";
            this.resultPictureBox.TabStop = false;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.resultPictureBox);
            this.Controls.Add(this.lblResultFromFactorySettings);
            this.DialogBoxStyle = DialogBoxStyle.None;
            this.Name = "ResultFromFactorySettingsScreen";
            PSBackColor.AttributeName = global::System.String.Empty;
            PSBackColor.AttributeType = global::System.String.Empty;
            PSBackColor.Operation = OperationValue.Replace;
            PSVisible.AttributeName = global::System.String.Empty;
            PSVisible.AttributeType = global::System.String.Empty;
            PSVisible.Operation = OperationValue.Replace;
            PSWidgetIdentifer.AttributeName = global::System.String.Empty;
            PSWidgetIdentifer.AttributeType = global::System.String.Empty;
            PSWidgetIdentifer.Operation = OperationValue.Replace;
            this.Controls.SetChildIndex(this.lblResultFromFactorySettings, 0);
            this.Controls.SetChildIndex(this.resultPictureBox, 0);
            ((ISupportInitialize)(this.resultPictureBox)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
