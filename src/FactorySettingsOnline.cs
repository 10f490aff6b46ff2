using DD.SysDev.Architecture;

namespace Nano3FactorySettings
{
    /// <summary>
    /// Carries out the factory-settings steps on the connected drive.
    /// </summary>
    class FactorySettingsOnline
    {
        /// <summary>
        /// Steps on the drive. Apart from the two CGTY writes, each is a command that the drive
        /// runs as the synchronous device service of the same name.
        /// </summary>
        public enum FactorySettingsOnlineMode
        {
            SetCGTYParameterOEM,
            SetCGTYParameterCUS,
            ExecuteZallanexFactorySettings,
            BackupRAMConfiguration,
            CopyCurrentConfigurationToEEPROMCurrentConfiguration,
        }

        private readonly IDeviceBrick systemDevice;

        public FactorySettingsOnline(IDeviceBrick systemDevice)
        {
            this.systemDevice = systemDevice;
        }

        /// <summary>
        /// True while the drive is connected.
        /// </summary>
        public bool IsOnline()
        {
            return systemDevice.ProtocolsManager.IsConnected;
        }

        /// <summary>
        /// Runs one step on the drive. Element 0 of the result is true when the drive carried it
        /// out.
        /// </summary>
        public object[] ExecuteFactorySettingsService(FactorySettingsOnlineMode mode)
        {
            switch (mode)
            {
                case FactorySettingsOnlineMode.SetCGTYParameterOEM:
                    return new WriteCGTYParameter(FactorySettingsMode.OEMMode, systemDevice).Result;
                case FactorySettingsOnlineMode.SetCGTYParameterCUS:
                    return new WriteCGTYParameter(FactorySettingsMode.ZallanexMode, systemDevice).Result;
                default:
                    return (object[])systemDevice.ExecuteSynchronousDeviceService(mode.ToString(), null);
            }
        }
    }
}
