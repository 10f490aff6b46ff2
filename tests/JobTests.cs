/*
 * Runs the plug-in end to end through a Host and checks what it left behind. The Host is built
 * from a flag that the Online tests set to true, a starting CGTY string and an optional file
 * folder. A User answers the screens by name while the function runs. Each test then checks the
 * parameter values, the applied factory-settings modes, the drive-link objects, commands and
 * received files, and the last screen seen. User watches every open window in the process, so the
 * assembly attribute runs the tests one at a time, keeping each test's windows out of another
 * test's way.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Nano3FactorySettings.Example;
using ParametersManager.Valorizations.Attributes;
using Ps3ParametersManager;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Nano3FactorySettings.Tests
{
    /// <summary>One test for each thing the plug-in does, run as the example host puts it together.</summary>
    public class JobTests
    {
        /// <summary>
        /// Screen names that the User steps match against the Name of the screen control shown in a
        /// window.
        /// </summary>
        public const string Customize = "CustomizeNano3FactorySettingsScreen";
        public const string OEMConfirmation = "OEMConfirmationScreen";
        public const string Result = "ResultFromFactorySettingsScreen";
        public const string Deferred = "DeferredCloseDialogBox";

        /// <summary>
        /// The User is created first so that its timer is already running when the function opens
        /// its screens. StepsLeft must be 0, which shows that every scripted screen appeared and
        /// was answered. Leaving the using block disposes the User, which throws if it gave up
        /// after its time limit. The returned User's Seen list can still be read after that.
        /// </summary>
        public static User Run(Host host, params Tuple<string, Action<Form>>[] steps)
        {
            using (User user = new User(steps))
            {
                host.Function.Run();
                Assert.Equal(0, user.StepsLeft);
                return user;
            }
        }

        /// <summary>
        /// Each call makes a new temp directory with a GUID name, so hosts never share files. Each
        /// file holds "content of " plus its name, which the download test reads back. Called with
        /// no names, it makes an empty folder.
        /// </summary>
        public static string Folder(params string[] files)
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            foreach (string file in files)
            {
                File.WriteAllText(Path.Combine(folder, file), "content of " + file);
            }
            return folder;
        }

        /// <summary>
        /// Uses as, so the result is null when the attribute at that path is not a T.
        /// </summary>
        public static T Attribute<T>(Host host, string path) where T : class
        {
            return host.Environment.GetAttribute(path) as T;
        }

        /// <summary>
        /// The host starts at "OEM", and the customize screen then preselects the OEM option.
        /// Choosing standard switches CGTY to CUS and the exclusion group to 1. It applies the
        /// three Zallanex modes in order and leaves consistency enabled. Nothing is sent over the
        /// drive link, both labels are blanked to a space, and the suspend flag is only ever
        /// written false.
        /// </summary>
        [Fact]
        public void StandardFactorySettingsOffline()
        {
            Host host = new Host(false, "OEM", null);
            string preselected = null;
            User user = Run(host,
                User.Do(Customize, window => preselected = User.All(window).OfType<RadioButton>().Single(r => r.Checked).Text),
                User.Click(Customize, "Standard factory settings"), User.Click(Customize, "Ok"), User.CloseBox(Result));

            Assert.Equal("OEM factory settings", preselected);
            Assert.Equal("CUS", host.Value(Host.CGTYPath));
            Assert.Equal("1", host.Value(Host.ExclusionGroupPath));
            Assert.Equal(new[] { "ZallanexFactorySettingsActive", "ZallanexFactorySettingsActiveMyMenu", "ZallanexFactorySettingsActiveVisibility" }, host.Drive.AppliedFactorySettings);
            Assert.True(((Ps3ParametersManagerBrick)host.Parameters).ConsistencyEnabled);
            Assert.Empty(host.DriveLink.Objects);
            Assert.Equal(Result + ": " + Properties.Resources.ErrorNoError, user.Seen.Last());
            Assert.Equal(" ", host.Value(Host.WarningLabelPath));
            Assert.Equal(" ", host.Value(Host.CurrentOperationLabelPath));
            Assert.Equal(new[] { false }, Attribute<BooleanAttribute>(host, Host.SuspendFlagPath).History);
        }

        /// <summary>
        /// Going from CUS to OEM needs the extra Yes on the confirmation screen. It then applies
        /// the three save-as modes before the three active modes and sets the exclusion group to 2.
        /// </summary>
        [Fact]
        public void OEMFactorySettingsOffline()
        {
            Host host = new Host(false, "CUS", null);
            User user = Run(host, User.Click(Customize, "OEM factory settings"), User.Click(Customize, "Ok"),
                User.Click(OEMConfirmation, "Yes"), User.CloseBox(Result));

            Assert.Equal("OEM", host.Value(Host.CGTYPath));
            Assert.Equal("2", host.Value(Host.ExclusionGroupPath));
            Assert.Equal(new[]
            {
                "SaveAsOEMFactorySettings", "SaveAsOEMFactorySettingsMyMenu", "SaveAsOEMFactorySettingsVisibility",
                "OEMFactorySettingsActive", "OEMFactorySettingsActiveMyMenu", "OEMFactorySettingsActiveVisibility",
            }, host.Drive.AppliedFactorySettings);
            Assert.Equal(Result + ": " + Properties.Resources.ErrorNoError, user.Seen.Last());
        }

        /// <summary>
        /// Ok is clicked on the option that the screen opens with. Online, the OEM path writes two
        /// objects and sends only the backup command.
        /// </summary>
        [Fact]
        public void OEMFactorySettingsOnline()
        {
            Host host = new Host(true, "OEM", null);
            User user = Run(host, User.Click(Customize, "Ok"), User.Click(OEMConfirmation, "Yes"), User.CloseBox(Result));

            Assert.Equal(new byte[] { 0x00, 0x0A }, host.DriveLink.Objects[8003]);
            Assert.Equal(new byte[] { 0x00, 0x02 }, host.DriveLink.Objects[8504]);
            Assert.Equal(new[] { "BackupRAMConfiguration" }, host.DriveLink.Commands);
            Assert.Equal(Result + ": " + Properties.Resources.ErrorNoError, user.Seen.Last());
        }

        /// <summary>
        /// Online, the standard path writes only object 8003, with zero. It sends the three
        /// commands in this order and delivers every file in the folder. The suspend flag is set
        /// true before the work and false after it.
        /// </summary>
        [Fact]
        public void StandardFactorySettingsOnline()
        {
            Host host = new Host(true, "CUS", Folder("a.cfg", "b.cfg"));
            User user = Run(host, User.Click(Customize, "Ok"), User.CloseBox(Result));

            Assert.Equal(new uint[] { 8003 }, host.DriveLink.Objects.Keys);
            Assert.Equal(new byte[] { 0x00, 0x00 }, host.DriveLink.Objects[8003]);
            Assert.Equal(new[] { "ExecuteZallanexFactorySettings", "BackupRAMConfiguration", "CopyCurrentConfigurationToEEPROMCurrentConfiguration" }, host.DriveLink.Commands);
            Assert.Equal(new[] { "a.cfg", "b.cfg" }, host.DriveLink.ReceivedFiles.Keys.OrderBy(name => name));
            Assert.Equal(new[] { true, false }, Attribute<BooleanAttribute>(host, Host.SuspendFlagPath).History);
            Assert.Equal(Result + ": " + Properties.Resources.ErrorNoError, user.Seen.Last());
        }

        /// <summary>
        /// Calls the download service directly on the sub-device, outside the function, and it
        /// returns a one-element array holding true. Called this way, the service leaves the CUS
        /// operation and warning labels in place.
        /// </summary>
        [Fact]
        public void CustomFactorySettingsDownload()
        {
            Host host = new Host(true, "CUS", Folder("a.cfg", "b.cfg", "c.cfg"));

            object[] result = (object[])host.SubDevice.ExecuteSynchronousDeviceService("CustomizeFCSDownload", null);

            Assert.Equal(new object[] { true }, result);
            Assert.Equal("content of b.cfg", System.Text.Encoding.UTF8.GetString(host.DriveLink.ReceivedFiles["b.cfg"]));
            Assert.Equal(3, host.DriveLink.ReceivedFiles.Count);
            // Integer percent: one file of three is 33, two are 66; the bar is reset afterwards.
            Assert.Equal(new short[] { 33, 33, 66, 100, 0 }, Attribute<Int16Attribute>(host, Host.ProgressPath).History);
            Assert.Equal(Properties.Resources.FCSCusCurrentOperationLabel, host.Value(Host.CurrentOperationLabelPath));
            Assert.Equal(Properties.Resources.FCSCusWarningLabel, host.Value(Host.WarningLabelPath));
        }

        /// <summary>
        /// The object array passed to ShowModal carries the question. It appears as the screen's
        /// first label, and Yes maps to mrOk.
        /// </summary>
        [Fact]
        public void AskForFactorySettings()
        {
            Host host = new Host(false, "CUS", null);
            using (User user = new User(User.Click("AskForFactorySettingsScreen", "Yes")))
            {
                Assert.Equal(AskForFactorySettingsScreen.ModalResult.mrOk, AskForFactorySettingsScreen.ShowModal(host.Kernel, new object[] { "Reset the drive?" }));
                Assert.Equal(new[] { "AskForFactorySettingsScreen: Reset the drive?" }, user.Seen);
            }
        }

        /// <summary>
        /// The script clicks Help, then Yes, then checks every control inside the dialog while the
        /// wait is still running. The output order shows that with Yes the dialog closes only after
        /// the work is done.
        /// </summary>
        [Fact]
        public void DeferredCloseWaitsForTheWaitingThread()
        {
            Host host = new Host(false, "CUS", null);
            StringWriter output = new StringWriter();
            bool disabledWhileWaiting = false;
            using (User user = new User(User.Click(Deferred, "Help"), User.Click(Deferred, "Yes"),
                User.Do(Deferred, window => disabledWhileWaiting = User.All(window.Controls.OfType<GUILibraryInterfaces.DialogBox.PSDialogBoxStandard>().Single()).All(c => !c.Enabled))))
            {
                Program.RunDeferred(host, output);
                Assert.Equal(0, user.StepsLeft);
            }

            Assert.True(disabledWhileWaiting);
            Assert.Equal(new[] { "Result: 1", "Work done", "Dialog closed" }, output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
        }
    }
}
