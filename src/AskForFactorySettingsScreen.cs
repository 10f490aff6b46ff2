using System;
using System.Windows.Forms;
using GUILibraryInterfaces.DialogBox;
using GUILibraryInterfaces.Common.PropertyModel;
using ArchitectureLayer.Architecture;
using DD.FM.Architecture;
using System.ComponentModel;
using GUIDeviceLibrary.SafetyPopup.SafetyMessages;

namespace Nano3FactorySettings
{
    /// <summary>
    /// <c>AskForFactorySettingsScreen</c> is a <see cref="PSDialogBoxStandard"/>
    /// which  asks, to the user, whether he wants to set a Nano Factory Setting.
    /// </summary>
    public class AskForFactorySettingsScreen : PSDialogBoxStandard
    {
        #region Attributes

        /// <summary>
        /// Passed to DisplayComplexDialogBox to select this screen.
        /// </summary>
        public const string cAskForFactorySettingsId = "AskForFactorySettingsId"; // Screen Identifier
        /// <summary>
        /// Path to the <c>FunctionsManagerBrick</c> element.
        /// </summary>
        private const string cFunctionManagerBrickPath = @"ATV12#FunctionModule#FunctionModule.DD.UserFunctions";

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblAskingFactorySettings;

        /// <summary>
        /// Parameters of the question
        /// </summary>
        private SafetyParameter safetyParam;
        #endregion Attributes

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
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AskForFactorySettingsScreen));
            this.lblAskingFactorySettings = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblAskingFactorySettings
            // 
            resources.ApplyResources(this.lblAskingFactorySettings, "lblAskingFactorySettings");
            this.lblAskingFactorySettings.Name = "lblAskingFactorySettings";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblAskingFactorySettings);
            this.DialogBoxStyle = ((GUILibraryInterfaces.DialogBox.DialogBoxStyle)(GUILibraryInterfaces.DialogBox.DialogBoxStyle.Yes | GUILibraryInterfaces.DialogBox.DialogBoxStyle.None));
            this.Name = "AskForFactorySettingsScreen";
            PSBackColor.AttributeName = global::System.String.Empty;
            PSBackColor.AttributeType = global::System.String.Empty;
            PSBackColor.Operation = OperationValue.Replace;
            PSVisible.AttributeName = global::System.String.Empty;
            PSVisible.AttributeType = global::System.String.Empty;
            PSVisible.Operation = OperationValue.Replace;
            PSWidgetIdentifer.AttributeName = global::System.String.Empty;
            PSWidgetIdentifer.AttributeType = global::System.String.Empty;
            PSWidgetIdentifer.Operation = OperationValue.Replace;
            this.Title = "Store Configuration";
            this.Controls.SetChildIndex(this.lblAskingFactorySettings, 0);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// ShowModal unboxes the stored int straight into this enum, so these numbers must match
        /// what ValidateDialog and CancelOrCloseDialog write. They differ from
        /// CustomizeNano3FactorySettingsScreen.ModalResult.
        /// </summary>
        public enum ModalResult
        {
            mrCancel = 0,
            mrOk = 1,
            mrNone = 2,
            mrError = 3,
        }

        /// <summary>
        /// The method <c>ShowModal</c> show this dialog.
        /// </summary>
        /// <param name="kernel"><see cref="IKernel"/> of the application.</param>
        /// <param name="userData">Parameters for the dialog box.</param>
        /// <returns>the index of the button selected</returns>
        public static ModalResult ShowModal(IKernel kernel, object[] userData)
        {
            // Returned when the function manager is not found or the dialog returns no result.
            ModalResult result = ModalResult.mrNone;
            try
            {
                FunctionsManagerBrick buildingBrick = kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(cFunctionManagerBrickPath);
                // invoke the function manager instance not kernel.
                if (null != buildingBrick)
                {
                    Object[] array = buildingBrick.DisplayComplexDialogBox(cAskForFactorySettingsId, userData);
                    if (array != null && array.Length > 0)
                    {
                        // A non-int value throws InvalidCastException here, which is returned as
                        // mrError.
                        result = (ModalResult)array[0];
                    }
                }
            }
            catch (Exception)
            {
                result = ModalResult.mrError;
            }

            return result;
        }

        #region Constructor

        /// <summary>
        /// <para> Initializes an instance of the <c>AskForFactorySettingsScreen</c> class. </para>
        /// </summary>
        public AskForFactorySettingsScreen()
        {
            InitializeComponent();
            // Replaces the title set in InitializeComponent.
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
            this.Cursor = Cursors.Default;

            //Update dialog
            if (userData != null && userData.Length > 0)
            {
                // The label keeps its resource text unless the first element is a string.
                if (userData[0] is string)
                {
                    lblAskingFactorySettings.Text = (string)userData[0];
                }
                // If the second element is not a SafetyParameter, the previous safetyParam is
                // kept.
                if (userData.Length > 1 && userData[1] is SafetyParameter)
                {
                    safetyParam = (SafetyParameter)userData[1];
                }
            }
        }

        /// <summary>
        /// Validating the dialog box and returns to the user whether the rules were respected.
        /// </summary>
        /// <returns><c>true</c> if the dialog is validated.</returns>
        protected override bool ValidateDialog()
        {
            bool ret = false;
            // Should be false if there is an issue when validating dialog 
            ret = true;
            // ret is always true here, so confirming always yields mrOk.
            if (ret)
            {
                ((object[])this.Result)[0] = (int)ModalResult.mrOk;
            }
            return ret;
        }

        // Close the Popup because of Cancel button
        protected override void CancelOrCloseDialog()
        {
            ((object[])this.Result)[0] = (int)ModalResult.mrCancel;    // close the Dialog
        }
        #endregion Methods


    }
}
