// Stand-in for the host program's device tree and for the drive: the drive keeps the object table
// that IocWriteObject writes, a log of the commands it ran and the files it received, and answers
// { true } only while it is connected, and throws while the link fails. The real host and drive
// are not part of this project.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using ArchitectureLayer;
using ArchitectureLayer.Architecture;
using DD.PrM.Architecture;
using DD.ProtMgr.Architecture;
using DD.SysDev.Device;
using ParametersManager.Architecture;

namespace DD.ProtMgr.Architecture
{
    /// <summary>The link to the drive, and the drive's own state.</summary>
    public class ProtocolsManager
    {
        private bool opened;

        public bool IsConnected { get; set; }

        /// <summary>Set while the link fails: each exchange with the drive throws.</summary>
        public bool CommunicationError { get; set; }

        /// <summary>Steps (actions and commands) that the drive refuses to carry out.</summary>
        public ISet<string> Refused { get; } = new HashSet<string>();

        public SortedDictionary<uint, byte[]> Objects { get; } = new SortedDictionary<uint, byte[]>();

        public List<string> Commands { get; } = new List<string>();

        public Dictionary<string, byte[]> ReceivedFiles { get; } = new Dictionary<string, byte[]>();

        public object[] ExecuteCommunicationService(string serviceId, uint address, byte nbObjects, byte[] data, byte objectSize, byte index, string actionId)
        {
            if (serviceId != "IocWriteObject")
            {
                throw new NotSupportedException(serviceId);
            }
            return Answer(actionId, () => Objects[address] = data);
        }

        public object[] ExecuteCommand(string command)
        {
            return Answer(command, () => Commands.Add(command));
        }

        public bool Open()
        {
            opened = IsConnected;
            return opened;
        }

        public bool ReceiveFile(string name, byte[] content)
        {
            if (opened)
            {
                ReceivedFiles[name] = content;
            }
            return opened;
        }

        public void Close()
        {
            opened = false;
        }

        private object[] Answer(string step, Action work)
        {
            if (CommunicationError)
            {
                throw new IOException("Communication error");
            }
            bool done = IsConnected && !Refused.Contains(step);
            if (done)
            {
                work();
            }
            return new object[] { done };
        }
    }
}

namespace DD.SysDev.Device
{
    public interface ISystemDevice
    {
        void ApplyFactorySettings(string factorySettingsXml);
    }
}

namespace DD.SysDev.Architecture
{
    public interface IDeviceBrick : IArchitectureElement
    {
        IDeviceBrick ParentDevice { get; }
        IDictionary<string, IDeviceBrick> SubDevices { get; }
        ProtocolsManager ProtocolsManager { get; }
        ParametersManagerBrick ExtraDataParametersManager { get; }
        bool SynchronousServiceExists(string serviceId);
        object ExecuteSynchronousDeviceService(string serviceId, object[] arguments);
    }

    public class DeviceBrick : IDeviceBrick, ISystemDevice
    {
        public DeviceBrick(string name, IKernel kernel, ProtocolsManager protocolsManager, DeviceBrick parentDevice)
        {
            Name = name;
            Kernel = kernel;
            ProtocolsManager = protocolsManager;
            ParentDevice = parentDevice;
            if (parentDevice != null)
            {
                parentDevice.SubDevices.Add(name, this);
            }
        }

        public string Name { get; }
        public IKernel Kernel { get; }
        public IDeviceBrick ParentDevice { get; }
        public IDictionary<string, IDeviceBrick> SubDevices { get; } = new Dictionary<string, IDeviceBrick>();
        public ProtocolsManager ProtocolsManager { get; }
        public ParametersManagerBrick ExtraDataParametersManager { get; set; }
        public DeviceModel DeviceModel { get; set; }

        /// <summary>Device services that modules registered on this device, by id.</summary>
        public Dictionary<string, Func<object[], object[]>> Services { get; } = new Dictionary<string, Func<object[], object[]>>();

        /// <summary>Factory-settings copies applied, in order.</summary>
        public List<string> AppliedFactorySettings { get; } = new List<string>();

        public bool SynchronousServiceExists(string serviceId)
        {
            return Services.ContainsKey(serviceId);
        }

        /// <summary>A service that no module registered is a command that the drive runs.</summary>
        public object ExecuteSynchronousDeviceService(string serviceId, object[] arguments)
        {
            Func<object[], object[]> service;
            if (Services.TryGetValue(serviceId, out service))
            {
                return service(arguments);
            }
            return ProtocolsManager.ExecuteCommand(serviceId);
        }

        public void ApplyFactorySettings(string factorySettingsXml)
        {
            AppliedFactorySettings.Add(XElement.Parse(factorySettingsXml).Attribute("Copy").Value);
        }
    }
}
