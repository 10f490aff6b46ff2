/*
 * A command-line entry that builds a Host, drives one of three runs and writes what happened to
 * the console. The customize run executes the plug-in's function service, then PrintState dumps
 * the parameter values, the drive link's logs and the kernel's errors. The ask run shows the
 * ask-for-factory-settings screen. The deferred run shows the deferred-close dialog while a second
 * thread answers it. Exit code 0 means a run finished, and 2 means an unknown command.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using ParametersManager.Valorizations.Attributes;

namespace Nano3FactorySettings.Example
{
    /// <summary>
    /// Starts the plug-in in the stand-in host: "customize" (the default) runs the factory-settings
    /// function, "ask QUESTION" asks for factory settings, "deferred" shows a deferred-close dialog.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The Windows Forms dialogs are shown on this thread, which needs a single-threaded
        /// apartment.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            // With no arguments, the customize run is chosen.
            string command = args.Length > 0 ? args[0] : "customize";
            switch (command)
            {
                case "customize":
                    // --connected counts wherever it appears in args, not only right after the
                    // command. --cgty defaults to CUS and --files to null.
                    Host host = new Host(args.Contains("--connected"), Option(args, "--cgty", "CUS"), Option(args, "--files", null));
                    host.Function.Run();
                    PrintState(host, Console.Out);
                    return 0;
                case "ask":
                    // This run needs args[1], which becomes the screen's only user data. The host
                    // here is offline with CGTY set to CUS.
                    Console.WriteLine(AskForFactorySettingsScreen.ShowModal(new Host(false, "CUS", null).Kernel, new object[] { args[1] }));
                    return 0;
                case "deferred":
                    RunDeferred(new Host(false, "CUS", null), Console.Out);
                    return 0;
                default:
                    Console.Error.WriteLine("usage: customize [--connected] [--cgty CUS|OEM] [--files DIR] | ask QUESTION | deferred");
                    return 2;
            }
        }

        /// <summary>
        /// Returns the argument that follows the option name, or the fallback when the name is
        /// absent or is the last argument. Example: {"customize", "--cgty", "OEM"} finds index 1
        /// and returns OEM. {"customize", "--cgty"} also finds index 1, but 2 is not below the
        /// length 2, so the fallback is returned.
        /// </summary>
        private static string Option(string[] args, string name, string otherwise)
        {
            int index = Array.IndexOf(args, name);
            return index >= 0 && index + 1 < args.Length ? args[index + 1] : otherwise;
        }

        public static void PrintState(Host host, TextWriter output)
        {
            output.WriteLine("CGTY: " + host.Value(Host.CGTYPath));
            output.WriteLine("FactorySetting exclusion group: " + host.Value(Host.ExclusionGroupPath));
            output.WriteLine("Copies applied: " + string.Join(", ", host.Drive.AppliedFactorySettings));
            foreach (var entry in host.DriveLink.Objects)
            {
                // Each key is printed in decimal and as four hex digits, and the bytes as
                // space-separated hex pairs. For example, key 16 with bytes 0A 00 prints "Drive
                // object 16 (0x0010): 0A 00".
                output.WriteLine("Drive object {0} (0x{0:X4}): {1}", entry.Key, BitConverter.ToString(entry.Value).Replace('-', ' '));
            }
            output.WriteLine("Drive commands: " + string.Join(", ", host.DriveLink.Commands));
            output.WriteLine("Files received: " + string.Join(", ", host.DriveLink.ReceivedFiles.Keys));
            output.WriteLine("Warning label: '" + host.Value(Host.WarningLabelPath) + "'");
            output.WriteLine("Current operation label: '" + host.Value(Host.CurrentOperationLabelPath) + "'");
            // Prints every value the progress attribute was changed to, in order, not just the
            // last one.
            output.WriteLine("Progress: " + string.Join(" ", ((Int16Attribute)host.Environment.GetAttribute(Host.ProgressPath)).History));
            output.WriteLine("Suspend flag: " + host.Value(Host.SuspendFlagPath));
            output.WriteLine("Errors: " + string.Join("; ", host.Kernel.Errors));
        }

        /// <summary>
        /// Shows the deferred-close dialog while a worker waits for its result, works a moment,
        /// then lets the dialog close.
        /// </summary>
        public static void RunDeferred(Host host, TextWriter output)
        {
            // The worker starts before the dialog and blocks on BeforeClosing until that handle is
            // signalled. It then prints Result, works for half a second and sets CloseDialogBox so
            // that the dialog may close.
            DeferredCloseDialogBox.ModalParam modalParam = new DeferredCloseDialogBox.ModalParam(null);
            Thread worker = new Thread(() =>
            {
                modalParam.BeforeClosing.WaitOne();
                output.WriteLine("Result: " + modalParam.Result);
                Thread.Sleep(500);
                output.WriteLine("Work done");
                modalParam.CloseDialogBox.Set();
            });
            worker.Start();
            // This call blocks until the dialog's window has closed. Join then waits for the
            // worker, so all its lines are written before the method returns.
            host.Functions.DisplayComplexDialogBox(Host.DeferredCloseId, modalParam);
            output.WriteLine("Dialog closed");
            worker.Join();
        }
    }
}
