using System;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using Nano3DriveV1DeviceServices.Common;
using Nano3DriveV1DeviceServices.Upload;
using System.Collections.Generic;
using GUILibraryInterfaces.DialogBox;
using DD.FM.Architecture;
using DD.PrM.Architecture;
using DD.SysDev.Architecture;
using Nano3FactorySettings.Properties;

namespace Nano3FactorySettings.online
{
    /// <summary>
    /// This class enables to download (write) factory Setting  
    /// parameters from PC TO Drive, Todo its work, an object of this class
    /// enables to fill the 'protocolsManager' object with all required datas 
    /// and calls PM to execute Services.
    /// </summary>
    class CustiomizeNano3FactorySettingsDownload : TransferService
    {
        #region Constants

        //Download Action id
        private const string ACTION_ID = "DownloadDriveV1";
        //Download Communication Service ID
        private const string DEVICE_SERVICE_ID = "CustomizeFCSDownload";
        //Download progress bar path
        private const string PROGRESSBARVALUE_PATH =
            @"MDL#Environment|CFG#DTMStatusBar|PRM#ProgressAction_Area|ATB#progressBar.Value";
        //Download progress label
        private const string WARNINGLABEL_PATH =
            @"MDL#Environment|CFG#DTMStatusBar|PRM#WarningMessage_Area|ATB#label.Text";
        private const string CURRENTOPERATION_LABEL =
            @"MDL#Environment|CFG#DTMStatusBar|PRM#CurrentOperation_Area|ATB#label.Text";
        #endregion Constants

        #region Attributes

        //Contains the current value to display in the progress bar
        private Int16Attribute progressBarValueAttribute;
        //Contains the current value to display in the warning message label
        private StringAttribute warningLabelAttribute;
        private StringAttribute currentOperationLabelAttribute;
        // To store device connected to keypad
        private readonly IDeviceBrick currentDevice;
        // To store Drive System element
        private readonly DeviceBrick systemDevice;
        #endregion Attributes

        #region Constructor
        /// <summary>
        /// Constructor to customize Nano v3 factory settings from PC to Drive (Command Download)
        /// This class extends TransferService. And Launch a transfer (Download file customisation in the system)
        /// </summary>
        /// <param name="serviceOwner"></param>
        public CustiomizeNano3FactorySettingsDownload(IDeviceBrick serviceOwner) :
            base(DEVICE_SERVICE_ID, serviceOwner)
        {
            currentDevice = serviceOwner;
            // The status-bar attributes live on the root of the device chain, not on the device
            // that owns the service. The cast throws InvalidCastException if serviceOwner is not a
            // DeviceBrick.
            systemDevice = (DeviceBrick)GetRootDevice((DeviceBrick)currentDevice);
        }
        #endregion Constructor

        #region Methods

        /// <summary>
        /// Walks ParentDevice links up to the top device. A device whose parent is itself counts as
        /// the root, so the loop stops there instead of spinning.
        /// </summary>
        protected IDeviceBrick GetRootDevice(DeviceBrick deviceBrick)
        {
            IDeviceBrick current = deviceBrick;
            while ((current.ParentDevice != null) && (current.ParentDevice != current))
            {
                current = current.ParentDevice;
            }
            return current;
        }
        protected override object[] DoExecute(params object[] arguments)
        {
            // These attributes must be resolved before LaunchTransfer, because NotifyProgress
            // writes to them without a null check. They are looked up again on every execution.
            progressBarValueAttribute = (Int16Attribute)systemDevice.ExtraDataParametersManager.GetAttribute(PROGRESSBARVALUE_PATH);
            warningLabelAttribute = (StringAttribute)systemDevice.ExtraDataParametersManager.GetAttribute(WARNINGLABEL_PATH);

            currentOperationLabelAttribute = (StringAttribute)systemDevice.ExtraDataParametersManager.GetAttribute(CURRENTOPERATION_LABEL);
            currentOperationLabelAttribute.ChangeFromString(this, Resources.FCSCusCurrentOperationLabel);

            return LaunchTransfer();
        }
        /// <summary>
        /// Gets the list of files to transfer
        /// and downloads them to the drive
        /// </summary>
        /// <param name="arguments">array for customize factory settings</param>
        /// <returns>true if transfert is OK else return false</returns>
        protected override bool TransfertDeviceConfiguration(object[] arguments)
        {
            IList<FileId> fileIdList = null;
            bool retValue = false;

            //Get the list of files
            fileIdList = GetListOfFiles(1, ACTION_ID);

            // A null list returns false with no error notification and nothing sent.
            if (fileIdList != null)
            {
                // The same address is used both to open the system and for every file sent.
                retValue = DownloadFilesManager(fileIdList, 0x01);
            }
            return retValue;
        }

        /// <summary>
        /// Download a list of file on a terminal
        /// </summary>
        /// <param name="fileIds">list of the files id</param>
        /// <param name="deviceAddress">terminal address</param>
        /// <returns>true if transfert succeed else return false</returns>
        private bool DownloadFilesManager(IList<FileId> fileIds, byte deviceAddress)
        {
            // Stays false when the system cannot be opened. Once opened, CloseSystem runs after
            // DownloadFiles returns, whether it returned true or false.
            bool result = false;
            //calculate the device id shortcut list
            IList<DeviceId> deviceDescriptionList = ComputeDeviceId();

            //open the device 
            bool opened = OpenSystemForDownload(deviceDescriptionList, deviceAddress, ACTION_ID);
            //if the terminal is opened
            if (opened)
            {
                // download the files
                result = DownloadFiles(fileIds, deviceAddress);

                //close the system
                CloseSystem(ACTION_ID);

            }
            // the device is not opened
            else
            {
                // An error is only reported when opening fails. Download failures show only in the
                // return value.
                kernel.ServicesManager.NotifyError(ErrorLevel.Error, resources.GetString("ErrorDownload"));
            }

            return result;
        }

        /// <summary>
        /// Download a list of files on a terminal
        /// </summary>
        /// <param name="fileIds">list of file id</param>
        /// <param name="deviceAddress">terminal address</param>
        private bool DownloadFiles(IList<FileId> fileIds, byte deviceAddress)
        {
            // Starts true, so an empty list returns true without sending anything.
            bool  result = true;
            // notify progress
            string title = resources.GetString("DownloadParameters");
            uint current = 1;
            uint total = (uint)fileIds.Count;
            // Skipped for an empty list. With total 0, NotifyProgress would clamp to 100 and show
            // a finished bar for a transfer that sent nothing.
            if (total > 0)
            {
                // The first update already counts one file, so with 4 files the bar shows 25%
                // before the first file is sent.
                NotifyProgress(title, (int)total, 1);
            }
            string fileName;
            bool notifyResult;
            // for each file
            foreach (FileId fileId in fileIds)
            {
                fileName = fileId.ToString();
                // A missing file stops the loop with false. Files already downloaded to the drive
                // stay there.
                if (deviceModel.FileExists(fileName, "V1"))
                {
                    byte[] fileContent = null;
                    try
                    {
                        // get the file content
                        fileContent = deviceModel.GetFileContent(fileName, "V1");
                    }
                    catch (Exception)
                    {
                        // A read failure aborts the whole transfer instead of skipping the file.
                        result = false;
                        break;
                    }
                    //if (fileContent == null then continue (file empty)
                    if (fileContent == null)
                    {
                        // A null content is skipped without sending. The progress count is not
                        // advanced for it, because continue bypasses the update below.
                        continue;
                    }
                    //download the file
                    notifyResult = DownloadFile(deviceAddress, ACTION_ID, fileId, fileContent);
                    //the transfert failed 
                    if (!notifyResult)
                    {
                        result = false;
                        break;
                    }
                }
                else
                {
                    result = false;
                    break;
                }
                // notify progress
                NotifyProgress(title, (int)total, (int)current);
                current++;
            }
            // Always resets the bar after the loop, on success or failure: 0 * 100 / 100 = 0.
            NotifyProgress(" ", 100, 0);

            return result;
        }

        /// <summary>
        /// Notify the value's progress
        /// </summary>
        /// <param name="title">tile fo the progress bar</param>
        /// <param name="total">Total value</param>
        /// <param name="current">Current value</param>
        private void NotifyProgress(string title, int total, int current)
        {
            ushort value = 0;
            // Clamps at 100 and guards the division when total is 0.
            if (current >= total)
            {
                value = 100;
            }
            else
            {
                // Integer division truncates, so 1 of 3 gives 33 and 2 of 3 gives 66.
                value = (ushort)(current * 100 / total);
            }
            progressBarValueAttribute.ChangeFromString(this, value.ToString());
            // The warning label is rewritten on every progress update, including the final reset.
            warningLabelAttribute.ChangeFromString(this, Resources.FCSCusWarningLabel);
        }

        #endregion Methods
    }
}
