// Stand-in for the host program's transfer base and device model: the device model holds, for the
// download action, the files of a folder that the host names, and the transfer sends files over
// the drive link. The real host is not part of this project.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using ArchitectureLayer.Architecture;
using DD.PrM.Architecture;
using DD.SysDev.Architecture;
using Nano3DriveV1DeviceServices.Common;

namespace DD.PrM.Architecture
{
    public class DeviceModel
    {
        private readonly string folder;
        private readonly string actionId;
        private readonly string[] actionFiles;

        /// <summary>The action's files are the folder's files when the model is made.</summary>
        public DeviceModel(string folder, string actionId)
        {
            this.folder = folder;
            this.actionId = actionId;
            actionFiles = folder == null ? new string[0] : Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(name => name).ToArray();
        }

        /// <summary>The names of the action's files, or null for another action.</summary>
        public string[] GetFiles(string actionId)
        {
            return actionId == this.actionId ? actionFiles : null;
        }

        public bool FileExists(string fileName, string version)
        {
            return File.Exists(Path.Combine(folder, fileName));
        }

        public byte[] GetFileContent(string fileName, string version)
        {
            return File.ReadAllBytes(Path.Combine(folder, fileName));
        }
    }
}

namespace Nano3DriveV1DeviceServices.Common
{
    public class FileId
    {
        private readonly string name;

        public FileId(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }

    public class DeviceId
    {
        public DeviceId(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}

namespace Nano3DriveV1DeviceServices.Upload
{
    /// <summary>A device service that transfers files to the drive. It registers itself on its owner.</summary>
    public abstract class TransferService
    {
        private readonly DeviceBrick owner;
        protected IKernel kernel;
        protected DeviceModel deviceModel;
        protected ResourceManager resources = new ResourceManager("HostStandIn.TransferMessages", typeof(TransferService).Assembly);

        protected TransferService(string serviceId, IDeviceBrick serviceOwner)
        {
            owner = (DeviceBrick)serviceOwner;
            kernel = owner.Kernel;
            deviceModel = owner.DeviceModel;
            owner.Services[serviceId] = DoExecute;
        }

        protected abstract object[] DoExecute(params object[] arguments);

        protected abstract bool TransfertDeviceConfiguration(object[] arguments);

        protected object[] LaunchTransfer(params object[] arguments)
        {
            return new object[] { TransfertDeviceConfiguration(arguments) };
        }

        protected IList<FileId> GetListOfFiles(int fileVersion, string actionId)
        {
            return deviceModel.GetFiles(actionId)?.Select(name => new FileId(name)).ToList();
        }

        protected IList<DeviceId> ComputeDeviceId()
        {
            return new List<DeviceId> { new DeviceId(owner.Name) };
        }

        protected bool OpenSystemForDownload(IList<DeviceId> deviceIds, byte deviceAddress, string actionId)
        {
            return owner.ProtocolsManager.Open();
        }

        protected bool DownloadFile(byte deviceAddress, string actionId, FileId fileId, byte[] content)
        {
            return owner.ProtocolsManager.ReceiveFile(fileId.ToString(), content);
        }

        protected void CloseSystem(string actionId)
        {
            owner.ProtocolsManager.Close();
        }
    }
}
