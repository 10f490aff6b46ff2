/*
 * Scripts the user's input by polling the visible windows on each timer tick. Only the step at the
 * head of the queue is ever acted on, so the steps run strictly in order. A window whose screen
 * does not match the head step is left alone until a later step names it. Each window is recorded
 * in Seen only once, when it is first noticed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using GUILibraryInterfaces.DialogBox;

namespace Nano3FactorySettings.Tests
{
    /// <summary>
    /// Answers the screens as a user would: each step waits until the named screen's window is
    /// shown, then acts on it, one step a timer tick. It notes each screen shown, with its first
    /// label's text. After 20 s it gives up and disposes the windows, and Dispose fails the test.
    /// </summary>
    public sealed class User : IDisposable
    {
        private readonly Queue<Tuple<string, Action<Form>>> steps = new Queue<Tuple<string, Action<Form>>>();
        private readonly HashSet<Form> seenWindows = new HashSet<Form>();
        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread, so the steps can touch the controls
        /// directly.
        /// </summary>
        private readonly Timer timer = new Timer { Interval = 50 };
        /// <summary>
        /// Starts at construction, so the 20 s limit covers the whole script, not each step.
        /// </summary>
        private readonly Stopwatch watch = Stopwatch.StartNew();
        private bool gaveUp;

        public User(params Tuple<string, Action<Form>>[] steps)
        {
            foreach (Tuple<string, Action<Form>> step in steps)
            {
                this.steps.Enqueue(step);
            }
            timer.Tick += OnTick;
            timer.Start();
        }

        /// <summary>The screens shown, in order, each as "Name: first label's text".</summary>
        public List<string> Seen { get; } = new List<string>();

        public int StepsLeft { get { return steps.Count; } }

        public static Tuple<string, Action<Form>> Click(string screen, string text)
        {
            return Tuple.Create<string, Action<Form>>(screen, window =>
            {
                // Takes the first control, depth first, whose text matches exactly, and throws if
                // none matches. Any control that is not a RadioButton is cast to Button.
                Control control = All(window).First(c => c.Text == text);
                if (control is RadioButton)
                {
                    ((RadioButton)control).PerformClick();
                }
                else
                {
                    ((Button)control).PerformClick();
                }
            });
        }

        public static Tuple<string, Action<Form>> CloseBox(string screen)
        {
            return Tuple.Create<string, Action<Form>>(screen, window => window.Close());
        }

        public static Tuple<string, Action<Form>> Do(string screen, Action<Form> action)
        {
            return Tuple.Create(screen, action);
        }

        /// <summary>
        /// Yields each child before that child's own descendants, all the way down.
        /// </summary>
        public static IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        private void OnTick(object sender, EventArgs e)
        {
            List<Form> windows = Application.OpenForms.Cast<Form>().Where(w => w.Visible).ToList();
            if (watch.Elapsed > TimeSpan.FromSeconds(20))
            {
                gaveUp = true;
                windows.ForEach(w => w.Dispose());
                return;
            }
            // Add returns false for a window already recorded, so each window is logged only the
            // first time it is seen.
            foreach (Form window in windows.Where(seenWindows.Add))
            {
                PSDialogBoxStandard screen = window.Controls.OfType<PSDialogBoxStandard>().FirstOrDefault();
                if (screen != null)
                {
                    Seen.Add(screen.Name + ": " + All(screen).OfType<Label>().Select(l => l.Text).FirstOrDefault());
                }
            }
            // Looks only for a window whose screen has the head step's name. If that window is not
            // shown yet, this tick does nothing and the next tick looks again.
            Form shown = steps.Count > 0 ? windows.FirstOrDefault(w => w.Controls.OfType<PSDialogBoxStandard>().Any(s => s.Name == steps.Peek().Item1)) : null;
            if (shown != null)
            {
                // The step is dequeued before its action runs. An action that opens a modal screen
                // can block here, and the next step is then already at the head when the timer
                // ticks again.
                steps.Dequeue().Item2(shown);
            }
        }

        /// <summary>
        /// Stopping the timer ends the polling. The timeout is then raised so that the test fails.
        /// </summary>
        public void Dispose()
        {
            timer.Dispose();
            if (gaveUp)
            {
                throw new TimeoutException("The windows did not close.");
            }
        }
    }
}
