/*
 * Writes one value, chosen from a FactorySettingsMode, to the drive through the protocols manager.
 * The write happens in the constructor and the reply is kept in Result. ZallanexMode writes 0 and
 * OEMMode writes 10; any other mode throws before anything is sent.
 */
using System;
using DD.ProtMgr.Architecture;
using DD.SysDev.Architecture;

namespace Nano3FactorySettings
{
    class WriteCGTYParameter : IFactorySettingsRequest
    {
        private const string _WriteObjectCommunicationServiceId = "IocWriteObject";
        private const byte _NbObjects = 1;
        private const string _WriteCGTYActionId = "WriteCGTY";
        private readonly ushort Value;

        /// <summary>
        /// What the drive answered to the write sent on construction.
        /// </summary>
        public object[] Result { get; private set; }


        public WriteCGTYParameter(FactorySettingsMode factoryMode, IDeviceBrick systemDevice)
        {
            switch (factoryMode)
            {
                case FactorySettingsMode.ZallanexMode:
                    Value = 0;
                    break;
                case FactorySettingsMode.OEMMode:
                    Value = 10;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("factoryMode");
            }
            Result = ExecuteRequest(systemDevice);
        }

        public object[] ExecuteRequest(IDeviceBrick systemDevice)
        {
            // BitConverter uses host byte order; on a little-endian host the reverse puts the high
            // byte first, so 10 becomes 0x00, 0x0A.
            byte[] buffer = BitConverter.GetBytes(Value);
            Array.Reverse(buffer);
            return systemDevice.ProtocolsManager.ExecuteCommunicationService(_WriteObjectCommunicationServiceId, 8003u, _NbObjects, buffer, 1, 0, _WriteCGTYActionId);
        }
    }
}
