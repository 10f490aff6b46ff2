// Stand-in for the host program's dialog frame: a screen is a UserControl that the frame shows
// modal in a window, under a command bar with the buttons its style names. The real host is not
// part of this project.
using System;
using System.Drawing;
using System.Windows.Forms;
using GUILibraryInterfaces.Common.PropertyModel;

namespace GUILibraryInterfaces.Common.PropertyModel
{
    public enum OperationValue { None, Replace }

    /// <summary>Binding of a widget property to a model attribute.</summary>
    public class PSProperty
    {
        public string AttributeName { get; set; }
        public string AttributeType { get; set; }
        public OperationValue Operation { get; set; }
    }
}

namespace GUILibraryInterfaces.DialogBox
{
    [Flags]
    public enum DialogBoxStyle { None = 0, Yes = 1, No = 2, YesNo = Yes | No, Ok = 4, Help = 8, Cancel = 16, OkCancelHelp = Ok | Cancel | Help }

    public enum DialogBoxButton { Cancel = 0, Ok = 1, Help = 2 }

    public class CommandBar
    {
        public DialogBoxStyle DialogBoxStyle { get; set; }
    }

    public class PSDialogBoxStandard : UserControl
    {
        private static readonly Tuple<DialogBoxStyle, DialogBoxButton>[] buttons =
        {
            Tuple.Create(DialogBoxStyle.Yes, DialogBoxButton.Ok),
            Tuple.Create(DialogBoxStyle.No, DialogBoxButton.Cancel),
            Tuple.Create(DialogBoxStyle.Ok, DialogBoxButton.Ok),
            Tuple.Create(DialogBoxStyle.Cancel, DialogBoxButton.Cancel),
            Tuple.Create(DialogBoxStyle.Help, DialogBoxButton.Help),
        };

        private FlowLayoutPanel commandBarPanel;
        private bool closing;

        public string Title { get; set; }
        public CommandBar CommandBar { get; } = new CommandBar();
        public DialogBoxStyle DialogBoxStyle
        {
            get { return CommandBar.DialogBoxStyle; }
            set { CommandBar.DialogBoxStyle = value; }
        }
        public PSProperty PSBackColor { get; } = new PSProperty();
        public PSProperty PSVisible { get; } = new PSProperty();
        public PSProperty PSWidgetIdentifer { get; } = new PSProperty();
        public object[] Result { get; set; } = new object[1];
        /// <summary>Whether the window's close box may close the dialog.</summary>
        public bool CanBeClosed { get; set; } = true;

        public virtual void SetUserData(params object[] userData)
        {
        }

        /// <summary>Builds the command bar with a button for each button of the style.</summary>
        public virtual void BuildLayout(string context)
        {
            commandBarPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            foreach (Tuple<DialogBoxStyle, DialogBoxButton> button in buttons)
            {
                if ((CommandBar.DialogBoxStyle & button.Item1) == button.Item1)
                {
                    Button control = new Button { Text = button.Item1.ToString() };
                    control.Click += (sender, e) => OnButtonClicked(sender, (int)button.Item2);
                    commandBarPanel.Controls.Add(control);
                }
            }
        }

        public virtual bool BeforeClosing()
        {
            return true;
        }

        protected virtual bool ValidateDialog()
        {
            return true;
        }

        protected virtual void CancelOrCloseDialog()
        {
        }

        protected virtual void HelpDialog()
        {
        }

        protected virtual void OnButtonClicked(object sender, int result)
        {
            Result[0] = result;
            switch ((DialogBoxButton)result)
            {
                case DialogBoxButton.Ok:
                    if (ValidateDialog())
                    {
                        CloseDialogBox();
                    }
                    break;
                case DialogBoxButton.Cancel:
                    CancelOrCloseDialog();
                    CloseDialogBox();
                    break;
                case DialogBoxButton.Help:
                    HelpDialog();
                    break;
            }
        }

        /// <summary>Shows the help text of the key in a window owned by the dialog's.</summary>
        public void ShowHelp(string helpKey)
        {
            Form help = new Form { Text = "Help", Owner = FindForm(), ClientSize = new Size(300, 80) };
            help.Controls.Add(new Label { Text = helpKey, Dock = DockStyle.Fill });
            help.Show();
        }

        public void CloseDialogBox()
        {
            closing = true;
            FindForm().Close();
        }

        /// <summary>
        /// Shows the screen modal in a window and returns its Result. The window's close box
        /// counts as the Cancel button.
        /// </summary>
        internal object[] ShowInWindow()
        {
            using (Form window = new Form { Text = Title, StartPosition = FormStartPosition.CenterScreen })
            {
                window.ClientSize = new Size(Width, Height + commandBarPanel.Height);
                Dock = DockStyle.Fill;
                window.Controls.Add(this);
                window.Controls.Add(commandBarPanel);
                BringToFront();
                window.FormClosing += (sender, e) =>
                {
                    if (!closing)
                    {
                        e.Cancel = true;
                        if (CanBeClosed)
                        {
                            OnButtonClicked(window, (int)DialogBoxButton.Cancel);
                        }
                    }
                };
                window.ShowDialog();
                window.Controls.Remove(this);
            }
            return Result;
        }
    }
}
