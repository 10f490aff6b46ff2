/*
 * Contract for a factory-settings request run against a system device.
 */
using DD.SysDev.Architecture;

namespace Nano3FactorySettings
{
    interface IFactorySettingsRequest
    {
        object[] ExecuteRequest(IDeviceBrick systemDevice);
    }
}
