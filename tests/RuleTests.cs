/*
 * Checks the rules and failure paths of the same plug-in, using the JobTests helpers through using
 * static. It covers declining or closing a screen, a parameter model of the wrong kind, and a
 * drive that refuses a command or loses communication. It also covers a mode outside the enum,
 * each download failure, and each result the ask screen can return.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using Nano3FactorySettings.Example;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using Xunit;
using static Nano3FactorySettings.Tests.JobTests;

namespace Nano3FactorySettings.Tests
{
    /// <summary>The rules and error paths that the plug-in's work rests on.</summary>
    public class RuleTests
    {
        /// <summary>
        /// Runs two scripts on fresh hosts: declining the OEM confirmation, and closing the
        /// customize screen with its close box. In both cases CGTY stays CUS, the exclusion group
        /// stays 0, nothing is applied and no result screen appears.
        /// </summary>
        [Fact]
        public void DecliningOEMOrClosingTheCustomizeScreenChangesNothing()
        {
            foreach (var steps in new[]
            {
                new[] { User.Click(Customize, "OEM factory settings"), User.Click(Customize, "Ok"), User.Click(OEMConfirmation, "No") },
                new[] { User.CloseBox(Customize) },
            })
            {
                Host host = new Host(false, "CUS", null);
                User user = Run(host, steps);

                Assert.Equal("CUS", host.Value(Host.CGTYPath));
                Assert.Equal("0", host.Value(Host.ExclusionGroupPath));
                Assert.Empty(host.Drive.AppliedFactorySettings);
                Assert.DoesNotContain(user.Seen, screen => screen.StartsWith(Result));
            }
        }

        /// <summary>
        /// A plain ParametersManagerBrick passed as the fourth argument takes the place of the Ps3
        /// model. The run then ends with the offline error and changes nothing.
        /// </summary>
        [Fact]
        public void AParameterModelNotOfThePs3KindGivesTheOfflineError()
        {
            Host host = new Host(false, "CUS", null, new ParametersManagerBrick());
            User user = Run(host, User.Click(Customize, "Ok"), User.CloseBox(Result));

            Assert.Equal("0", host.Value(Host.ExclusionGroupPath));
            Assert.Empty(host.Drive.AppliedFactorySettings);
            Assert.Equal(Result + ": " + Properties.Resources.ErrorOfflineCustomize, user.Seen.Last());
        }

        /// <summary>
        /// The drive refuses the second command. The first command was already sent, but no command
        /// after it and no file goes out. The suspend flag is still restored to false.
        /// </summary>
        [Fact]
        public void ADriveThatRefusesAStepGivesTheOnlineErrorAndStopsTheStepsAfterIt()
        {
            Host host = new Host(true, "CUS", Folder("a.cfg"));
            host.DriveLink.Refused.Add("BackupRAMConfiguration");
            User user = Run(host, User.Click(Customize, "Ok"), User.CloseBox(Result));

            Assert.Equal(new[] { "ExecuteZallanexFactorySettings" }, host.DriveLink.Commands);
            Assert.Empty(host.DriveLink.ReceivedFiles);
            Assert.Equal(Result + ": " + Properties.Resources.ErrorOnlineCustomize, user.Seen.Last());
            Assert.Equal(new[] { true, false }, Attribute<BooleanAttribute>(host, Host.SuspendFlagPath).History);
        }

        /// <summary>
        /// With the communication error set, the run ends with the online error. No visible window
        /// remains, so the wait box was closed on the error path as well.
        /// </summary>
        [Fact]
        public void ACommunicationErrorOnTheOEMStepsGivesTheOnlineErrorAndClosesTheWaitBox()
        {
            Host host = new Host(true, "OEM", null);
            host.DriveLink.CommunicationError = true;
            User user = Run(host, User.Click(Customize, "Ok"), User.Click(OEMConfirmation, "Yes"), User.CloseBox(Result));

            Assert.Equal(Result + ": " + Properties.Resources.ErrorOnlineCustomize, user.Seen.Last());
            Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), window => window.Visible);
        }

        /// <summary>
        /// Casting 7 gives a mode outside the enum. The constructor throws, and nothing reaches the
        /// drive link.
        /// </summary>
        [Fact]
        public void WriteCGTYParameterRefusesAnUnknownModeBeforeSendingAnything()
        {
            Host host = new Host(true, "CUS", null);

            Assert.Throws<ArgumentOutOfRangeException>(() => new WriteCGTYParameter((FactorySettingsMode)7, host.Drive));
            Assert.Empty(host.DriveLink.Objects);
        }

        /// <summary>
        /// The host lists its files when it is built, so b.cfg is still listed after being deleted.
        /// The download then sends a.cfg and fails on b.cfg. Without a connection the service
        /// returns false and reports one kernel error. An empty folder succeeds, sends nothing, and
        /// only resets the progress bar to 0.
        /// </summary>
        [Fact]
        public void DownloadErrorPaths()
        {
            string folder = Folder("a.cfg", "b.cfg");
            Host missingFile = new Host(true, "CUS", folder);
            File.Delete(Path.Combine(folder, "b.cfg"));
            Assert.Equal(new object[] { false }, missingFile.SubDevice.ExecuteSynchronousDeviceService("CustomizeFCSDownload", null));
            Assert.Equal(new[] { "a.cfg" }, missingFile.DriveLink.ReceivedFiles.Keys);

            Host notConnected = new Host(false, "CUS", Folder("a.cfg"));
            Assert.Equal(new object[] { false }, notConnected.SubDevice.ExecuteSynchronousDeviceService("CustomizeFCSDownload", null));
            Assert.Equal(new[] { "Error: The drive could not be opened for the download." }, notConnected.Kernel.Errors);

            Host noFiles = new Host(true, "CUS", Folder());
            Assert.Equal(new object[] { true }, noFiles.SubDevice.ExecuteSynchronousDeviceService("CustomizeFCSDownload", null));
            Assert.Empty(noFiles.DriveLink.ReceivedFiles);
            Assert.Equal(new short[] { 0 }, Attribute<Int16Attribute>(noFiles, Host.ProgressPath).History);
        }

        /// <summary>Answers the question with a text where the screen should give a number.</summary>
        private class TextAnswerScreen : AskForFactorySettingsScreen
        {
            /// <summary>
            /// Puts a string where ShowModal expects a number, so Yes ends in mrError.
            /// </summary>
            protected override bool ValidateDialog()
            {
                Result[0] = "yes";
                return true;
            }
        }

        /// <summary>
        /// Closing the screen with its close box gives mrCancel, and a new Kernel that does not
        /// belong to the host gives mrNone. Registering the text-answer screen under the screen id
        /// replaces the factory, so Yes then gives mrError.
        /// </summary>
        [Fact]
        public void AskForFactorySettingsResults()
        {
            Host host = new Host(false, "CUS", null);
            using (new User(User.CloseBox("AskForFactorySettingsScreen")))
            {
                Assert.Equal(AskForFactorySettingsScreen.ModalResult.mrCancel, AskForFactorySettingsScreen.ShowModal(host.Kernel, new object[] { "?" }));
            }

            Assert.Equal(AskForFactorySettingsScreen.ModalResult.mrNone, AskForFactorySettingsScreen.ShowModal(new Kernel(), new object[] { "?" }));

            host.Functions.RegisterComplexDialogBox(AskForFactorySettingsScreen.cAskForFactorySettingsId, () => new TextAnswerScreen());
            using (new User(User.Click("AskForFactorySettingsScreen", "Yes")))
            {
                Assert.Equal(AskForFactorySettingsScreen.ModalResult.mrError, AskForFactorySettingsScreen.ShowModal(host.Kernel, new object[] { "?" }));
            }
        }

        /// <summary>
        /// Answering No gives Result 0, and the dialog closes before the work finishes, the reverse
        /// of the order seen after Yes.
        /// </summary>
        [Fact]
        public void DeferredCancelClosesAtOnce()
        {
            StringWriter output = new StringWriter();
            using (new User(User.Click(Deferred, "No")))
            {
                Program.RunDeferred(new Host(false, "CUS", null), output);
            }

            string[] lines = output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal("Result: 0", lines.First(line => line.StartsWith("Result")));
            Assert.True(Array.IndexOf(lines, "Dialog closed") < Array.IndexOf(lines, "Work done"));
        }
    }
}
