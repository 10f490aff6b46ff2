using DD.ProtMgr.Architecture;
using DD.SysDev.Architecture;

namespace Nano3FactorySettings.src.online
{
    class WriteCMIParameter : IFactorySettingsRequest
    {
        private const string _WriteObjectCommunicationServiceId = "IocWriteObject";
        private const byte _NbObjects = 1;
        private const string _WriteCMIActionId = "WriteCMI";

        /// <summary>
        /// Constructing the object sends the write immediately, and the service result is
        /// discarded.
        /// </summary>
        public WriteCMIParameter(IDeviceBrick systemDevice)
        {
            ExecuteRequest(systemDevice);
        }

        public object[] ExecuteRequest(IDeviceBrick systemDevice)
        {
            byte[] buffer2;
            byte[] buffer1 = new byte[2];
            // The buffer holds { 0x00, 0x02 }, in the order it is sent.
            buffer1[1] = 0x02;
            buffer2 = buffer1;
            return systemDevice.ProtocolsManager.ExecuteCommunicationService(_WriteObjectCommunicationServiceId, 8504u, 1, buffer2, 1, 0, _WriteCMIActionId);
        }
    }
}
