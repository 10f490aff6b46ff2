/*
 * Shows a dialog where the user picks one of two factory-setting variants and reports the choice
 * as a ModalResult. The static ShowModal looks up the functions manager element and asks it to
 * display the dialog registered under cCustomizeFactorySettingsId, passing userData on unchanged.
 * It then reads the first element of the returned array as the choice. SetUserData preselects a
 * radio button from a ModalResult in userData. On Ok, ValidateDialog writes mrOkS or mrOkOem into
 * the first slot of Result, and CancelOrCloseDialog writes mrCancel.
 */
using System;
using System.Windows.Forms;
using GUILibraryInterfaces.DialogBox;
using GUILibraryInterfaces.Common.PropertyModel;
using ArchitectureLayer.Architecture;
using DD.FM.Architecture;
using ArchitectureLayer;
using System.ComponentModel;
using System.Drawing;

namespace Nano3FactorySettings
{
    /// <summary>
    /// <c>CustomizeNano3FactorySettingsScreen</c> is a <see cref="PSDialogBoxStandard"/>
    /// which  enables to choose a Nano Factory Setting.
    /// </summary>
    public class CustomizeNano3FactorySettingsScreen : PSDialogBoxStandard
    {
        #region Attributes

        public const string cCustomizeFactorySettingsId = "CustomizeFactorySettingsId"; // Screen Identifier
        /// <summary>
        /// Path to the <c>FunctionsManagerBrick</c> element.
        /// </summary>
        private const string cFunctionManagerBrickPath = @"ATV12#FunctionModule#FunctionModule.DD.UserFunctions";

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.RadioButton OEMFactorySettingsRadioButton;
        private System.Windows.Forms.RadioButton zallanexFactorySettingsRadioButton;
        private System.Windows.Forms.Label explicationLabel;
        private System.Windows.Forms.GroupBox factorySettingsGroupBox;
        #endregion Attributes

        /// <summary>
        /// These values are written into Result[0] as plain ints and cast back to this enum. mrOkS
        /// pairs with the zallanex button and mrOkOem with the OEM button.
        /// </summary>
        public enum ModalResult
        {
            mrCancel = 0,
            mrOkS = 1,
            mrOkOem = 2,
            mrNone = 3,
            mrError = 4,
        }

        /// <summary>
        /// The method <c>showModal</c> show this dialog.
        /// </summary>
        /// <param name="kernel"><see cref="IKernel"/> of the application.</param>
        /// <param name="userData">Parameters for the dialog box.</param>
        /// <returns>the index of the button selected</returns>
        public static ModalResult ShowModal(IKernel kernel, params object[] userData)
        {
            // mrNone is what the caller gets when the element lookup returns null or the returned
            // array is null or empty.
            ModalResult result = ModalResult.mrNone;
            try
            {
                FunctionsManagerBrick buildingBrick = kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(cFunctionManagerBrickPath);
                // invoke the function manager instance not kernel.
                if (null != buildingBrick)
                {
                    Object[] array = buildingBrick.DisplayComplexDialogBox(cCustomizeFactorySettingsId, userData);
                    if (array != null && array.Length > 0)
                    {
                        // The first element is unboxed straight to ModalResult, so a boxed int 2
                        // gives mrOkOem; a boxed value of another type throws and ends as mrError.
                        result = (ModalResult)array[0];
                    }
                }
            }
            catch (Exception)
            {
                // Any exception, including one from a null kernel or a failed cast, is swallowed
                // and reported as mrError rather than propagated.
                result = ModalResult.mrError;
            }

            return result;
        }

        #region Constructor

        /// <summary>
        /// <para> Initializes an instance of the <c>CustomizeNano3FactorySettingsScreen</c> class. </para>
        /// </summary>
        public CustomizeNano3FactorySettingsScreen()
        {
            InitializeComponent();
            this.Title = Properties.Resources.TITLE_FACTORY_SETTINGS_TITLE_DIALOGBOX;
        }
        #endregion Constructor

        #region Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both radio buttons are added to the same group box, so checking one automatically
        /// unchecks the other.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomizeNano3FactorySettingsScreen));
            this.OEMFactorySettingsRadioButton = new System.Windows.Forms.RadioButton();
            this.zallanexFactorySettingsRadioButton = new System.Windows.Forms.RadioButton();
            this.explicationLabel = new System.Windows.Forms.Label();
            this.factorySettingsGroupBox = new System.Windows.Forms.GroupBox();
            this.factorySettingsGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // OEMFactorySettingsRadioButton
            // 
            resources.ApplyResources(this.OEMFactorySettingsRadioButton, "OEMFactorySettingsRadioButton");
            this.OEMFactorySettingsRadioButton.Name = "OEMFactorySettingsRadioButton";
            this.OEMFactorySettingsRadioButton.TabStop = true;
            this.OEMFactorySettingsRadioButton.UseVisualStyleBackColor = true;
            // 
            // zallanexFactorySettingsRadioButton
            // 
            resources.ApplyResources(this.zallanexFactorySettingsRadioButton, "zallanexFactorySettingsRadioButton");
            this.zallanexFactorySettingsRadioButton.Name = "zallanexFactorySettingsRadioButton";
            this.zallanexFactorySettingsRadioButton.TabStop = true;
            this.zallanexFactorySettingsRadioButton.UseVisualStyleBackColor = true;
            // 
            // explicationLabel
            // 
            resources.ApplyResources(this.explicationLabel, "explicationLabel");
            this.explicationLabel.Name = "explicationLabel";
            // 
            // factorySettingsGroupBox
            // 
            resources.ApplyResources(this.factorySettingsGroupBox, "factorySettingsGroupBox");
            this.factorySettingsGroupBox.Controls.Add(this.zallanexFactorySettingsRadioButton);
            this.factorySettingsGroupBox.Controls.Add(this.OEMFactorySettingsRadioButton);
            this.factorySettingsGroupBox.Name = "factorySettingsGroupBox";
            this.factorySettingsGroupBox.TabStop = false;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.factorySettingsGroupBox);
            this.Controls.Add(this.explicationLabel);
            this.Name = "CustomizeNano3FactorySettingsScreen";
            PSBackColor.AttributeName = global::System.String.Empty;
            PSBackColor.AttributeType = global::System.String.Empty;
            PSBackColor.Operation = OperationValue.Replace;
            PSVisible.AttributeName = global::System.String.Empty;
            PSVisible.AttributeType = global::System.String.Empty;
            PSVisible.Operation = OperationValue.Replace;
            PSWidgetIdentifer.AttributeName = global::System.String.Empty;
            PSWidgetIdentifer.AttributeType = global::System.String.Empty;
            PSWidgetIdentifer.Operation = OperationValue.Replace;
            this.Controls.SetChildIndex(this.explicationLabel, 0);
            this.Controls.SetChildIndex(this.factorySettingsGroupBox, 0);
            this.factorySettingsGroupBox.ResumeLayout(false);
            this.factorySettingsGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
            this.CommandBar.DialogBoxStyle = DialogBoxStyle.OkCancelHelp;
        }

        /// <summary>
        /// <para> Updates the dialog box content using the arguments transmited. </para>
        /// </summary>
        /// <param name="userData">an array of arguments given to the dialog box</param>
        public override void SetUserData(params object[] userData)
        {
            base.SetUserData(userData);
            this.Cursor = Cursors.Default;

            //Update dialog
            if (userData != null && userData.Length > 0 && userData[0] is ModalResult)
            {
                // The zallanex button is checked first, so any selection other than mrOkOem, such
                // as mrCancel or mrNone, leaves it selected. If userData has no ModalResult in its
                // first slot, neither button is touched here.
                ModalResult selection = (ModalResult)userData[0];
                zallanexFactorySettingsRadioButton.Checked = true;
                if (selection == ModalResult.mrOkOem)
                {
                    OEMFactorySettingsRadioButton.Checked = true;
                }
            }
        }

        /// <summary>
        /// Validating the dialog box and returns to the user whether the rules were respected.
        /// </summary>
        /// <returns><c>true</c> if the dialog is validated.</returns>
        protected override bool ValidateDialog()
        {
            ((object[])this.Result)[0] = (int)ModalResult.mrOkS;

            // The result defaults to mrOkS, so if neither button is checked the dialog still
            // reports mrOkS.
            if(OEMFactorySettingsRadioButton.Checked)
            {
                ((object[])this.Result)[0] = (int)ModalResult.mrOkOem;
            }
            
            // Validation never rejects the dialog.
            return true;
        }

        // Gives the help of the Dialog then a Popup.
        protected override void HelpDialog()
        {
            // Help is shown only when Tag is set, and the string form of Tag is what gets passed
            // to ShowHelp.
            if (this.Tag != null)
            {
                this.ShowHelp(this.Tag.ToString());
            }
        }

        // Close the Popup because of Cancel button
        protected override void CancelOrCloseDialog()
        {
            ((object[])this.Result)[0] = (int)ModalResult.mrCancel;    // close the Dialog
        }
        #endregion Methods
    }
}
