using System.Drawing;
using System.Windows.Forms;
using GUILibraryInterfaces.DialogBox;

namespace Nano3FactorySettings.Example
{
    /// <summary>
    /// A dialog that hands its answer to a waiting thread: it takes the ModalParam as user data.
    /// </summary>
    public class ExampleDeferredDialog : DeferredCloseDialogBox
    {
        public ExampleDeferredDialog()
        {
            Title = "Deferred close";
            DialogBoxStyle = DialogBoxStyle.YesNo | DialogBoxStyle.Help;
            Size = new Size(400, 80);
            Controls.Add(new Label { Text = "Yes: the dialog waits for the worker to finish. No: it closes at once.", Location = new Point(20, 20), Size = new Size(360, 40) });
        }

        public override void SetUserData(params object[] userData)
        {
            base.SetUserData(userData);
            modalParam = (ModalParam)userData[0];
        }
    }
}
