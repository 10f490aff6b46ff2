/*
 * Sends one write through the protocols manager as soon as it is constructed; the reply returned
 * by ExecuteRequest is not kept by the constructor.
 */
using DD.ProtMgr.Architecture;
using DD.SysDev.Architecture;

namespace Nano3FactorySettings.online
{
    class WriteCMIParameter : IFactorySettingsRequest
    {
        private const string _WriteObjectCommunicationServiceId = "IocWriteObject";
        private const byte _NbObjects = 1;
        private const string _WriteCMIActionId = "WriteCMI";

        public WriteCMIParameter(IDeviceBrick systemDevice)
        {
            ExecuteRequest(systemDevice);
        }

        public object[] ExecuteRequest(IDeviceBrick systemDevice)
        {
            // The two-byte buffer holds 0x00 followed by 0x02.
            byte[] buffer = new byte[2];
            buffer[1] = 0x02;
            return systemDevice.ProtocolsManager.ExecuteCommunicationService(_WriteObjectCommunicationServiceId, 8504u, _NbObjects, buffer, 1, 0, _WriteCMIActionId);
        }
    }
}
