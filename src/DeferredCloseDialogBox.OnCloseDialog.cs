namespace Nano3FactorySettings
{
    public partial class DeferredCloseDialogBox
    {
        /// <summary>
        /// Body of the thread that OnButtonClicked starts for a deferred close. BeforeClosing
        /// blocks until the waiting thread signals CloseDialogBox; the children are then enabled
        /// again and the dialog closed, both on the UI thread.
        /// </summary>
        private void OnCloseDialog()
        {
            if (BeforeClosing())
            {
                this.Invoke(new InvokeEnableChildren(this.EnableChildren), true);
                this.Invoke(new InvokeCloseDialogBox(this.CloseDialogBox));
            }
        }
    }
}
