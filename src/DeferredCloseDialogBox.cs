using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using GUILibraryInterfaces.Common.PropertyModel;
using GUILibraryInterfaces.DialogBox;

namespace Nano3FactorySettings
{
    /// <summary>
    /// <c>DeferredCloseDialogBox</c> enables the group parameter dialog box to close.
    /// </summary>
    public partial class DeferredCloseDialogBox : PSDialogBoxStandard
    {
        /// <summary>
        /// Carries data between the UI thread and a thread waiting on the dialog. The events are
        /// auto-reset, so each Set releases one waiter and then resets.
        /// </summary>
        public class ModalParam
        {
            public ModalParam(object param)
            {
                this.Param = param;
                this.BeforeClosing = new AutoResetEvent(false);
                this.CloseDialogBox = new AutoResetEvent(false);
                Result = null;
            }

            public object Param { get; set; }

            public AutoResetEvent BeforeClosing { get; private set; }
            
            public AutoResetEvent CloseDialogBox { get; private set; }
            
            public object Result { get; set; }
        }

        #region Attributes

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Set only after OK validates. The dialog then stays open until CloseDialogBox is
        /// signalled.
        /// </summary>
        private bool isDeferredClose;

        private bool isCloseDialogBox;
        /// <summary>
        /// Modal Dialog Parameters
        /// </summary>
        protected DeferredCloseDialogBox.ModalParam modalParam;

        private System.Threading.Thread onCloseDialogThread;

        #endregion Attributes

        #region Constructor

        /// <summary>
        /// Constructor of Deferred Dialog Box
        /// Used to call services synchronously
        /// </summary>
        public DeferredCloseDialogBox()
        {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            InitializeComponent();
        }
        #endregion //Constructor

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Method to Initialize the window. 
        /// Method created for windows designer
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DeferredCloseDialogBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "DeferredCloseDialogBox";
            PSBackColor.AttributeName = global::System.String.Empty;
            PSBackColor.AttributeType = global::System.String.Empty;
            PSBackColor.Operation = OperationValue.Replace;
            PSVisible.AttributeName = global::System.String.Empty;
            PSVisible.AttributeType = global::System.String.Empty;
            PSVisible.Operation = OperationValue.Replace;
            PSWidgetIdentifer.AttributeName = global::System.String.Empty;
            PSWidgetIdentifer.AttributeType = global::System.String.Empty;
            PSWidgetIdentifer.Operation = OperationValue.Replace;
            this.Size = new System.Drawing.Size(529, 533);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Inherited method from base class PSDialogBoxStandard.
        /// It is calles when the CommandBar buttons are pressed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="result">Button press identifier</param>
        protected override void OnButtonClicked(object sender, int result)
        {
            ((object[])this.Result)[0] = result;
            // Result[0] holds the raw button id at this point. ValidateDialog or
            // CancelOrCloseDialog may overwrite it, so modalParam.Result is read only after the
            // switch.
            switch ((DialogBoxButton)result)
            {
                case DialogBoxButton.Ok:
                    // If validation fails, the dialog stays open and enabled, and isCloseDialogBox
                    // keeps its earlier value.
                    if (ValidateDialog())
                    {
                        this.isCloseDialogBox = true;
                        this.isDeferredClose = true;
                        // Input is frozen and a wait cursor is shown while the deferred close is
                        // pending.
                        this.EnableChildren(false);
                        this.Cursor = Cursors.WaitCursor;
                    }
                    break;
                case DialogBoxButton.Cancel:
                    this.isCloseDialogBox = true;
                    CancelOrCloseDialog();
                    break;
                case DialogBoxButton.Help:
                    this.isCloseDialogBox = false;
                    HelpDialog();
                    break;
            }

            if (this.isCloseDialogBox)
            {
                if (this.modalParam != null)
                {
                    // Close Dialog box in background
                    if (this.isDeferredClose)
                    {
                        // Only a deferred close is handed to a new thread, so this handler returns
                        // to the UI loop instead of closing.
                        this.onCloseDialogThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.OnCloseDialog));
                        this.onCloseDialogThread.Start();
                    }

                    // Deblock attribute reading
                    this.modalParam.Result = ((object[])this.Result)[0];

                    // Extra elements after the first replace Param; for example, a Result of
                    // length 3 gives Param two elements. With a single element, Param is left as
                    // it was.
                    if (((object[])this.Result).Length > 1)
                    {
                        object[] param = new object[((object[])this.Result).Length - 1];
                        Array.Copy((object[])this.Result, 1, param, 0, ((object[])this.Result).Length - 1);
                        this.modalParam.Param = param;
                    }

                    // Signalled only after Result and Param are written, so the waiting thread
                    // reads complete values.
                    this.modalParam.BeforeClosing.Set();
                }
                // Closes at once for Cancel, or for OK when no modalParam is attached.
                if (!this.isDeferredClose || null == this.modalParam)
                {
                    // Close Dialog box
                    CloseDialogBox();
                }
            }
        }



        /// <summary>
        /// <para> Creates the <c>DeferredCloseDialogBox</c> according to the context particular context. It enables the Ok button. </para>
        /// </summary>
        /// <param name="context">the context used to get the good builder</param>
        public override void BuildLayout(string context)
        {
            // Resetting the flags on each build means a reused instance starts neither closing nor
            // deferred.
            this.CanBeClosed = false;
            this.isCloseDialogBox = false;
            this.isDeferredClose = false;
            base.BuildLayout(context);
        }


        /// <summary>
        /// Method called before the second thread close the window in back
        /// It waits first thread notify.
        /// </summary>
        /// <returns>false to stop close</returns>
        public override bool BeforeClosing()
        {
            bool result = true;
            // Requires modalParam to be set, otherwise this throws NullReferenceException. A
            // non-deferred close releases the waiter. A deferred close blocks here until
            // CloseDialogBox is signalled, and returns what WaitOne returns.
            if (!isDeferredClose)
            {
                // Unlock Attribut value reading
                result = modalParam.BeforeClosing.Set();
            }
            else
            {
                // Block until end of treatment
                result = modalParam.CloseDialogBox.WaitOne();
            }
            return result;
        }


        /// <summary>
        /// Method to enable or disable windows children
        /// </summary>
        /// <param name="bEnable">Boolean containing value to enable or disable windows</param>
        private void EnableChildren(bool bEnable)
        {
            foreach (Control current in Controls)
            {
                current.Enabled = bEnable;
            }
        }

        private delegate void InvokeCloseDialogBox();

        private delegate void InvokeEnableChildren(bool bEnabled);


    }
}
