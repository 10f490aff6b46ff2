// Stand-in for the host program's factory-settings tools, wait box and safety messages. The real
// host is not part of this project.
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Linq;
using DD.SysDev.Architecture;
using DD.SysDev.Device;

namespace Nano3FunctionsTools
{
    public static class XMLFactorySettings
    {
        public enum FactorySettingsCopyMode
        {
            SaveAsOEMFactorySettings,
            SaveAsOEMFactorySettingsMyMenu,
            SaveAsOEMFactorySettingsVisibility,
            OEMFactorySettingsActive,
            OEMFactorySettingsActiveMyMenu,
            OEMFactorySettingsActiveVisibility,
            ZallanexFactorySettingsActive,
            ZallanexFactorySettingsActiveMyMenu,
            ZallanexFactorySettingsActiveVisibility,
        }

        /// <summary>The XML that tells a system device which copy to make.</summary>
        public static string _GetFactorySettingXML(FactorySettingsCopyMode mode)
        {
            return new XElement("FactorySettings", new XAttribute("Copy", mode)).ToString();
        }

        public static void ApplyFactorySettings(IDeviceBrick device, FactorySettingsCopyMode mode)
        {
            ((ISystemDevice)device).ApplyFactorySettings(_GetFactorySettingXML(mode));
        }
    }

    /// <summary>Shows a "please wait" window while the caller works.</summary>
    public class PleaseDialogBoxManager
    {
        private readonly DeviceBrick device;
        private Form waitDialogBox;

        public PleaseDialogBoxManager(DeviceBrick device)
        {
            this.device = device;
        }

        public void LaunchWaitDialogBox()
        {
            waitDialogBox = new Form { Text = device.Name, ClientSize = new Size(240, 60), StartPosition = FormStartPosition.CenterScreen };
            waitDialogBox.Controls.Add(new Label { Text = "Please wait...", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            waitDialogBox.Show();
            waitDialogBox.Refresh();
        }

        public void CloseWaitDialogBox()
        {
            waitDialogBox.Close();
        }
    }
}

namespace GUIDeviceLibrary.SafetyPopup.SafetyMessages
{
    /// <summary>Parameters of a safety question.</summary>
    public class SafetyParameter
    {
    }
}
