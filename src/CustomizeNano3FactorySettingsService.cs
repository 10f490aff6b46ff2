/*
 * Switches the drive between the CUS and OEM factory-settings modes through a modal dialog.
 * ExecuteFunction calls Init to read CGTY from the RAM configuration and uses that mode to
 * preselect the dialog. If the user confirms, it calls Customize, which runs the offline step for
 * the chosen mode and then, only if that succeeded, the online step. Offline steps rewrite CGTY
 * and the factory-settings exclusion group, disable parameter consistency, and apply XML factory
 * settings on a worker thread that is joined before they return. Online steps run factory-settings
 * services on a connected drive in a fixed chain. The outcome is kept in m_ErrorMessage for the
 * result screen, and AfterRun clears the status-bar labels and the FCS suspend flag.
 */
using System;
using ArchitectureLayer;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using System.Threading;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;

using DD.SysDev.Architecture;
using DD.SysDev.Device;
using DD.FM.Architecture;

using Ps3ParametersManager;

using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Model;

using Nano3FunctionsTools;


namespace Nano3FactorySettings
{
    /// <summary>
    /// Customize Nano 3 settings service.
    /// </summary>
    class CustomizeNano3FactorySettingsService : FunctionService
    {
        #region Properties and Attributes
        /// <summary>
        /// Customize msg parameter.
        /// </summary>
        private const string WARNINGLABEL_PATH = "MDL#Environment|CFG#DTMStatusBar|PRM#WarningMessage_Area|ATB#label.Text";
        /// <summary>
        /// Customize msg parameter.
        /// </summary>
        private const string CURRENTOPERATION_LABEL = "MDL#Environment|CFG#DTMStatusBar|PRM#CurrentOperation_Area|ATB#label.Text";

        /// <summary>
        /// Suspend FCS to allow OEM custom FCS download
        /// </summary>
        private const string suspendDuringCustomizeSchFCSPath = "MDL#Environment|CFG#AdditionnalStates|CFG#FCSStates|PRM#suspendDuringCustomizeSchFCS|ATB#value";

        // Strings id used in personal protocol
        private const string _ServiceId = "CustomizeNano3FactorySettingsService";

        /// <summary>
        /// Same string as _ServiceId; passed to the base constructor and assigned again to
        /// functionModelId.
        /// </summary>
        private const string _functionalModelId = "CustomizeNano3FactorySettingsService";

        /// <summary>
        /// Exclusion-group attribute of the active factory-settings group; the offline steps
        /// overwrite it with the value read from the OEM or CUS group at the next two paths.
        /// </summary>
        private const string FACTORYSETTINGSEXCLUSIONGROUPFS = "MDL#DeviceParameters|GRP#FactorySettings|GRP#factory settings|ATB#FactorySetting_ExclusionGroup";

        private const string FACTORYSETTINGSEXCLUSIONGROUPOEM = "MDL#DeviceParameters|GRP#FactorySettings|GRP#OEM factory settings active|ATB#FactorySetting_ExclusionGroup";

        private const string FACTORYSETTINGSEXCLUSIONGROUPCUS = "MDL#DeviceParameters|GRP#FactorySettings|GRP#=S= factory settings active|ATB#FactorySetting_ExclusionGroup";
        /// <summary>
        /// Customize msg parameter.
        /// </summary>
        private StringAttribute warningLabelAttribute;

        //sets SchFCS suspended which is used to allow OEM FCS download
        private BooleanAttribute suspendDuringCustomizeSchFCSAtt;

        /// <summary>
        /// Status-bar current-operation label; it is loaded and blanked in AfterRun, like
        /// warningLabelAttribute.
        /// </summary>
        private StringAttribute currentOperationLabelAttribute;

        /// <summary>
        /// Customize error message.
        /// </summary>
        string m_ErrorMessage;
        /// <summary>
        /// Set from CGTY in Init, then overwritten from the dialog result in ExecuteFunction before
        /// Customize switches on it. A CGTY string other than CUS or OEM leaves it unchanged.
        /// </summary>
        FactorySettingsMode factorySettingsMode;


        /// <summary>
        /// Parameter Manager reference.
        /// </summary>
        ParametersManagerBrick pmBrick;
        /// <summary>
        /// Factory settings ststaus.
        /// </summary>
        private EnumAttribute<Int16> factorySettingsModeAttribute;

        /// <summary>
        /// Root of the device tree, found from the owner in the constructor; all parameter,
        /// protocol and factory-settings calls go through it.
        /// </summary>
        private readonly IDeviceBrick systemDevice;
        FactorySettingsOnline factorySettingsOnline;
        /// <summary>
        /// Looked up by element id and can be null; in that case ShowCustomizeScreen skips the OEM
        /// confirmation dialog.
        /// </summary>
        private readonly FunctionsManagerBrick functionManager;
        /// <summary>
        /// Worker for the offline XML actions, shared by both offline methods; each of them starts
        /// it and joins it before returning.
        /// </summary>
        private Thread factoryThread;

        #endregion



        /// <summary>
        /// The root device is resolved first because both the online helper and the function
        /// manager lookup depend on it. The error message starts as the no-error text.
        /// </summary>
        public CustomizeNano3FactorySettingsService(IArchitectureElement serviceOwner)
            :
            base(_ServiceId, _functionalModelId, serviceOwner)
        {
            systemDevice = GetRootDevice((DeviceBrick)serviceOwner);
            this.functionModelId = _functionalModelId;
            factorySettingsOnline = new FactorySettingsOnline(systemDevice);
            functionManager = systemDevice.Kernel.ElementsProvider.GetElement<FunctionsManagerBrick>("ATV12#FunctionModule#FunctionModule.DD.UserFunctions");
            m_ErrorMessage = Properties.Resources.ErrorNoError;
        }

        public override bool BeforeRun(params object[] arguments)
        {
            // Arguments are ignored; the base always receives a single empty string.
            return base.BeforeRun(string.Empty);
        }

        /// <summary>
        /// Called after service execution.
        /// </summary>
        /// <param name="interupted">Indicates whether the execution has been interrupted.</param>
        /// <param name="arguments">Service arguments.</param>
        /// <returns>Returns service arguments.</returns>
        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            // A single space is written to both labels, which blanks the warning and
            // current-operation areas after the service.
            warningLabelAttribute = (StringAttribute)systemDevice.ExtraDataParametersManager.GetAttribute(WARNINGLABEL_PATH);
            warningLabelAttribute.ChangeFromString(this, " ");

            currentOperationLabelAttribute = (StringAttribute)systemDevice.ExtraDataParametersManager.GetAttribute(CURRENTOPERATION_LABEL);
            currentOperationLabelAttribute.ChangeFromString(this, " ");

            // Clears the FCS suspend flag set during a Zallanex online switch. This relies on Init
            // having run; otherwise the attribute is still null.
            suspendDuringCustomizeSchFCSAtt.ChangeFrom(this, false);

            return base.AfterRun(interupted, arguments);
        }


        /// <summary>
        /// Execute function.
        /// </summary>
        /// <returns>true if succeeded.</returns>
        protected override bool ExecuteFunction()
        {
            // Always true: failures reach the user through m_ErrorMessage on the result screen,
            // not through the return value.
            bool success = true;
            Init();
            // The dialog is preselected from the current CGTY mode: mrOkOem when the drive is in
            // OEM mode, and mrOkS otherwise, including when CGTY held neither value.
            CustomizeNano3FactorySettingsScreen.ModalResult modalResult = CustomizeNano3FactorySettingsScreen.ModalResult.mrOkS;
            if (factorySettingsMode == FactorySettingsMode.OEMMode)
            {
                modalResult = CustomizeNano3FactorySettingsScreen.ModalResult.mrOkOem;
            }


            bool proceedChangeMode = ShowCustomizeScreen(ref modalResult);

            if (proceedChangeMode == true)
            {
                PleaseDialogBoxManager waiteDialogBoxManager = new PleaseDialogBoxManager((DeviceBrick)systemDevice);
                // The wait dialog stays open for the whole Customize call, covering both the
                // offline and the online steps.
                waiteDialogBoxManager.LaunchWaitDialogBox();

                // Mode is rebuilt from the dialog result alone: OEM only for mrOkOem, otherwise
                // Zallanex.
                factorySettingsMode = FactorySettingsMode.ZallanexMode;
                if (modalResult == CustomizeNano3FactorySettingsScreen.ModalResult.mrOkOem)
                {
                    factorySettingsMode = FactorySettingsMode.OEMMode;
                }

                Customize();

                // The result screen appears only after the wait dialog is closed. If the user
                // cancelled, neither dialog is shown.
                waiteDialogBoxManager.CloseWaitDialogBox();

                // Create an instance of the screen
                ResultFromFactorySettingsScreen.ShowModal(kernel, m_ErrorMessage);
            }

            return success;
        }


        private void Init()
        {
            // Must run before Customize. It loads pmBrick and factorySettingsModeAttribute, which
            // both offline methods use, and the FCS suspend attribute used online and in AfterRun.
            pmBrick = kernel.ElementsProvider.GetElement<ParametersManagerBrick>("ATV12#DEV#Drive#DeviceModule.CD.ParameterModel");
            IModel model = pmBrick.GetModel("DeviceParameters");
            IConfiguration config = model.GetConfiguration("RAM");
            IParameter parameter = config.GetParameter("CGTY");
            // Get attributes of the parameter
            factorySettingsModeAttribute = (EnumAttribute<Int16>)parameter.GetAttribute("Value");
            // Example: CGTY shown as "OEM" gives OEMMode and "CUS" gives ZallanexMode; any other
            // string leaves factorySettingsMode as it was.
            switch (factorySettingsModeAttribute.AsString())
            {
                case "CUS":
                    factorySettingsMode = FactorySettingsMode.ZallanexMode;
                    break;
                case "OEM":
                    factorySettingsMode = FactorySettingsMode.OEMMode;
                    break;
            }


            suspendDuringCustomizeSchFCSAtt = (BooleanAttribute)systemDevice.ExtraDataParametersManager.GetAttribute(suspendDuringCustomizeSchFCSPath);

        }


        private bool ShowCustomizeScreen(ref CustomizeNano3FactorySettingsScreen.ModalResult modalResult)
        {
            // modalResult is passed by ref so the caller sees the chosen button and rebuilds the
            // mode from it.
            bool serviceResult = false;

            // Displays the modal
            modalResult = CustomizeNano3FactorySettingsScreen.ShowModal(kernel, modalResult);

            // Only the two OK results proceed; any other dialog result returns false, and
            // ExecuteFunction then does nothing further.
            if (modalResult == CustomizeNano3FactorySettingsScreen.ModalResult.mrOkOem || modalResult == CustomizeNano3FactorySettingsScreen.ModalResult.mrOkS)
            {
                serviceResult = true;
            }

            // Choosing OEM needs a second confirmation. The complex dialog's result replaces
            // serviceResult, and only a first element equal to "1" keeps it true. Without a
            // function manager this step is skipped and the OEM choice stands.
            if (functionManager != null && modalResult == CustomizeNano3FactorySettingsScreen.ModalResult.mrOkOem)
            {
                // Displays the warning dialog box 
                object[] dialogResult = functionManager.DisplayComplexDialogBox("OEMConformationId");
                if (dialogResult != null && dialogResult[0].ToString() == "1")
                    serviceResult = true;
                else
                    serviceResult = false;
            }

            return serviceResult;
        }



        private void Customize()
        {
            // The offline step runs first, and the online step runs only if offline succeeded, so
            // a failed offline step never touches the connected drive. If both succeed the message
            // is ErrorNoError; an offline failure gives ErrorOfflineCustomize and an online
            // failure gives ErrorOnlineCustomize.
            switch (factorySettingsMode)
            {
                case FactorySettingsMode.ZallanexMode:
                    if (ActiveZallanexModeOffline())
                    {
                        if (ActiveZallanexModeOnline())
                        {
                            m_ErrorMessage = Properties.Resources.ErrorNoError;
                        }
                        else
                        {
                            m_ErrorMessage = Properties.Resources.ErrorOnlineCustomize;
                        }
                    }
                    else
                    {
                        m_ErrorMessage = Properties.Resources.ErrorOfflineCustomize;
                    }
                    break;
                case FactorySettingsMode.OEMMode:
                    if (ActiveOEMModeOffline())
                    {
                        if (ActiveOEMModeOnline())
                        {
                            m_ErrorMessage = Properties.Resources.ErrorNoError;
                        }
                        else
                        {
                            m_ErrorMessage = Properties.Resources.ErrorOnlineCustomize;
                        }
                    }
                    else
                    {
                        m_ErrorMessage = Properties.Resources.ErrorOfflineCustomize;
                    }
                    break;
                default:
                    m_ErrorMessage = Properties.Resources.ErrorCustomize;
                    break;
            }
        }

        /// <summary>
        /// Offline drive counts as success. Online, CGTY is set to OEM and then the RAM
        /// configuration is backed up, and both must report true in element 0. Any exception gives
        /// false.
        /// </summary>
        private bool ActiveOEMModeOnline()
        {
            bool success = true;
            try
            {
                if (factorySettingsOnline.IsOnline())
                {
                    success = false;
                    object[] resultSuccessCGTYOnline = factorySettingsOnline.ExecuteFactorySettingsService(FactorySettingsOnline.FactorySettingsOnlineMode.SetCGTYParameterOEM);
                    // Written right after the CGTY request, whether or not that request succeeded;
                    // its outcome does not affect success.
                    this.WriteCMIParameter();
                    if (resultSuccessCGTYOnline != null && resultSuccessCGTYOnline.Length > 0 && (bool)resultSuccessCGTYOnline[0] == true)
                    {
                        // The backup runs only after the CGTY change reported true.
                        resultSuccessCGTYOnline = factorySettingsOnline.ExecuteFactorySettingsService(FactorySettingsOnline.FactorySettingsOnlineMode.BackupRAMConfiguration);
                        if (resultSuccessCGTYOnline != null && resultSuccessCGTYOnline.Length > 0 && (bool)resultSuccessCGTYOnline[0] == true)
                        {
                            success = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Sends the fixed payload to the fixed address through the IocWriteObject communication
        /// service with action id WriteParameter. No result is read back, and any exception goes to
        /// the caller.
        /// </summary>
        protected void WriteCMIParameter()
        {
            string actionId = "WriteParameter";
            byte[] dataIn = { 0, 2 };
            ushort cmiAddress = 8504;

            this.systemDevice.ProtocolsManager.ExecuteCommunicationService("IocWriteObject", cmiAddress, 1, dataIn, 1, 0, actionId);
        }



        /// <summary>
        /// Online order: suspend FCS, set CGTY to CUS, run Zallanex factory settings, back up RAM,
        /// download custom FCS to every device, then copy to EEPROM. Each step runs only if the
        /// previous one returned true. Any exception gives false.
        /// </summary>
        private bool ActiveZallanexModeOnline()
        {
            bool success = true;

            // Reloaded only if still null; Init normally loads it. The flag is written below
            // before any service call.
            if (suspendDuringCustomizeSchFCSAtt == null)
            {
                suspendDuringCustomizeSchFCSAtt = (BooleanAttribute)systemDevice.ExtraDataParametersManager.GetAttribute(suspendDuringCustomizeSchFCSPath);
            }

            try
            {
                if (factorySettingsOnline.IsOnline())
                {
                    success = false;

                    // set suspendDuringCustomizeSchFCS==1 to allow OEM custom FCS
                    suspendDuringCustomizeSchFCSAtt.ChangeFrom(this, true);

                    // The suspend flag set above is not cleared here on failure; AfterRun resets
                    // it to false.
                    object[] resultSuccessCGTYOnline = factorySettingsOnline.ExecuteFactorySettingsService(FactorySettingsOnline.FactorySettingsOnlineMode.SetCGTYParameterCUS);
                    if (resultSuccessCGTYOnline != null && resultSuccessCGTYOnline.Length > 0 && (bool)resultSuccessCGTYOnline[0] == true)
                    {
                        resultSuccessCGTYOnline =
                            factorySettingsOnline.ExecuteFactorySettingsService(FactorySettingsOnline.FactorySettingsOnlineMode.ExecuteZallanexFactorySettings);
                        if (resultSuccessCGTYOnline != null && resultSuccessCGTYOnline.Length > 0 && (bool)resultSuccessCGTYOnline[0] == true)
                        {
                            resultSuccessCGTYOnline = factorySettingsOnline.ExecuteFactorySettingsService(FactorySettingsOnline.FactorySettingsOnlineMode.BackupRAMConfiguration);
                            if (resultSuccessCGTYOnline != null && resultSuccessCGTYOnline.Length > 0 && (bool)resultSuccessCGTYOnline[0] == true)
                            {
                                // LaunchDownload sets success directly; if it reports false, the
                                // EEPROM copy is skipped.
                                success = LaunchDownload(systemDevice);
                                if (success)
                                {
                                    resultSuccessCGTYOnline = factorySettingsOnline.ExecuteFactorySettingsService(FactorySettingsOnline.FactorySettingsOnlineMode.CopyCurrentConfigurationToEEPROMCurrentConfiguration);
                                    // success is already true here, so the result depends only on
                                    // the EEPROM copy's check.
                                    success = success && resultSuccessCGTYOnline != null && resultSuccessCGTYOnline.Length > 0 && (bool)resultSuccessCGTYOnline[0] == true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Recursive over the device tree: each device runs CustomizeFCSDownload if it has that
        /// synchronous service, and then its sub-devices are visited. A device without the service,
        /// or one whose result is null, counts as success; an empty array counts as failure.
        /// Example: root true with sub-devices true and false gives true &amp; true &amp; false =
        /// false.
        /// </summary>
        private bool LaunchDownload(IDeviceBrick device)
        {
            bool success = true;

            try
            {
                // FCSDownload
                if (device.SynchronousServiceExists("CustomizeFCSDownload"))
                {
                    object[] result = (object[])device.ExecuteSynchronousDeviceService("CustomizeFCSDownload", null);
                    if (result != null)
                    {
                        if (result.Length > 0)
                        {
                            success = (bool)result[0];
                        }
                        else
                        {
                            success = false;
                        }
                    }
                }
                
                // Loop for getting all devices
                foreach (IDeviceBrick subDevice in device.SubDevices.Values)
                {
                    // &= does not short-circuit, so every sub-device is still tried after a
                    // failure.
                    success &= LaunchDownload(subDevice);
                }
            }
            catch (Exception)
            {
                // An exception inside a sub-device is caught by that recursive call, which returns
                // false. Only this device's own service call or the loop itself lands here.
                success = false;
            }
            return success;
        }

        /// <summary>
        /// success starts false and becomes true only after the worker has been joined.
        /// </summary>
        private bool ActiveOEMModeOffline()
        {
            bool success = false;
            try
            {
                // CGTY is changed before pmBrick is checked for null and before consistency is
                // disabled.
                factorySettingsModeAttribute.ChangeFromString(this, "OEM");
                if (pmBrick != null)
                {
                    IAttribute FSExclusionGroupFS = (IAttribute)pmBrick.GetElement(FACTORYSETTINGSEXCLUSIONGROUPFS);
                    IAttribute FSExclusionGroupOEM = (IAttribute)pmBrick.GetElement(FACTORYSETTINGSEXCLUSIONGROUPOEM);

                    if (FSExclusionGroupFS != null && FSExclusionGroupOEM != null)
                    {
                        // The OEM group's exclusion value is copied into the active group, so the
                        // active group takes on the OEM exclusion setting.
                        string oldFSValue = FSExclusionGroupOEM.AsString();
                        // Missing group attributes are silently skipped, unlike the Zallanex path.
                        FSExclusionGroupFS.ChangeFromString(this, oldFSValue);
                    }
                }

                // The XML actions run only for a Ps3ParametersManagerBrick whose
                // DisableConsistency returns true. Otherwise success stays false even though CGTY
                // and the group were already changed.
                if (pmBrick is Ps3ParametersManagerBrick)
                {
                    Ps3ParametersManagerBrick ps3PMBrick = pmBrick as Ps3ParametersManagerBrick;
                    if (ps3PMBrick.DisableConsistency())
                    {
                        factoryThread = new Thread(OEMModeOfflineActions);
                        factoryThread.Start();
                        if (factoryThread != null && factoryThread.IsAlive)
                        {
                            // Join blocks until the worker finishes, so the XML actions are
                            // complete before success is set and consistency is enabled again.
                            factoryThread.Join();
                            factoryThread.Abort();
                        }
                        success = true;
                        ps3PMBrick.EnableConsistency();
                    }
                }
            }
            catch (Exception)
            {
                success = false;
            }
            finally
            {
                // This Join covers a worker left running after an exception; after a normal Join
                // the thread is no longer alive and this block is skipped.
                if (factoryThread != null && factoryThread.IsAlive)
                {
                    factoryThread.Join();
                    factoryThread.Abort();
                }
            }

            return success;
        }



        /// <summary>
        /// Runs on factoryThread. It first saves settings, menus and visibility as OEM defaults,
        /// then activates the OEM settings, menus and visibility in the same order. Settings go
        /// through ISystemDevice.ApplyFactorySettings with XML from _GetFactorySettingXML; menus
        /// and visibility go through XMLFactorySettings.ApplyFactorySettings.
        /// </summary>
        private void OEMModeOfflineActions()
        {
            // Save as OEM default Settings
            ((ISystemDevice)systemDevice).ApplyFactorySettings(XMLFactorySettings._GetFactorySettingXML(XMLFactorySettings.FactorySettingsCopyMode.SaveAsOEMFactorySettings));
            // Save as OEM default Menus
            XMLFactorySettings.ApplyFactorySettings(systemDevice, XMLFactorySettings.FactorySettingsCopyMode.SaveAsOEMFactorySettingsMyMenu);
            // Save as OEM default Visibility
            XMLFactorySettings.ApplyFactorySettings(systemDevice, XMLFactorySettings.FactorySettingsCopyMode.SaveAsOEMFactorySettingsVisibility);


            ((ISystemDevice)systemDevice).ApplyFactorySettings(XMLFactorySettings._GetFactorySettingXML(XMLFactorySettings.FactorySettingsCopyMode.OEMFactorySettingsActive));
            // Activate OEM default Menus
            XMLFactorySettings.ApplyFactorySettings(systemDevice, XMLFactorySettings.FactorySettingsCopyMode.OEMFactorySettingsActiveMyMenu);
            // Activate OEM default Visibility
            XMLFactorySettings.ApplyFactorySettings(systemDevice, XMLFactorySettings.FactorySettingsCopyMode.OEMFactorySettingsActiveVisibility);
        }

        /// <summary>
        /// Unlike the OEM path, CGTY and the exclusion group are changed only after consistency is
        /// disabled. Null group attributes throw, and the catch turns that into false; consistency
        /// is enabled again either way.
        /// </summary>
        private bool ActiveZallanexModeOffline()
        {
            bool success = false;
            try
            {
                if (pmBrick is Ps3ParametersManagerBrick)
                {
                    Ps3ParametersManagerBrick ps3PMBrick = pmBrick as Ps3ParametersManagerBrick;

                    if (ps3PMBrick.DisableConsistency())
                    {
                        try
                        {
                            // These changes sit inside the inner try, so EnableConsistency in its
                            // finally runs even when a change or the worker setup throws.
                            factorySettingsModeAttribute.ChangeFromString(this, "CUS");

                            IAttribute FSExclusionGroupFS = (IAttribute)pmBrick.GetElement(FACTORYSETTINGSEXCLUSIONGROUPFS);
                            IAttribute FSExclusionGroupCUS = (IAttribute)pmBrick.GetElement(FACTORYSETTINGSEXCLUSIONGROUPCUS);
                            // The CUS group's exclusion value becomes the active group's value.
                            string oldFSValue = FSExclusionGroupCUS.AsString();
                            FSExclusionGroupFS.ChangeFromString(this, oldFSValue);

                            // Started and joined here, so the XML activation completes before
                            // consistency is enabled in the finally below.
                            factoryThread = new Thread(zallanexOfflineActions);
                            factoryThread.Start();
                            if (factoryThread != null && factoryThread.IsAlive)
                            {
                                factoryThread.Join();
                                factoryThread.Abort();
                            }
                            success = true;
                        }
                        finally
                        {
                            ps3PMBrick.EnableConsistency();
                        }
                    }
                }
            }
            catch (Exception)
            {
                success = false;
            }
            finally
            {
                if (factoryThread != null && factoryThread.IsAlive)
                {
                    factoryThread.Join();
                    factoryThread.Abort();
                }
            }

            return success;
        }







        /// <summary>
        /// Runs on factoryThread while consistency is disabled. It activates the CUS settings, then
        /// menus, then visibility, with no save step as in OEMModeOfflineActions.
        /// </summary>
        private void zallanexOfflineActions()
        {
            // Activate Zallanex default Settings
            ((ISystemDevice)systemDevice).ApplyFactorySettings(XMLFactorySettings._GetFactorySettingXML(XMLFactorySettings.FactorySettingsCopyMode.ZallanexFactorySettingsActive));
            // Activate Zallanex default Menus
            XMLFactorySettings.ApplyFactorySettings(systemDevice, XMLFactorySettings.FactorySettingsCopyMode.ZallanexFactorySettingsActiveMyMenu);
            // Activate Zallanex default Visibility
            XMLFactorySettings.ApplyFactorySettings(systemDevice, XMLFactorySettings.FactorySettingsCopyMode.ZallanexFactorySettingsActiveVisibility);
        }


        /// <summary>
        /// Walks ParentDevice upward until it is null or points to the device itself. Example:
        /// device C with parent B, whose parent A has ParentDevice null, returns A; a device that
        /// is its own parent is returned as is.
        /// </summary>
        protected IDeviceBrick GetRootDevice(DeviceBrick deviceBrick)
        {
            IDeviceBrick rootDevice = deviceBrick;
            while (rootDevice.ParentDevice != null && rootDevice.ParentDevice != rootDevice)
            {
                rootDevice = rootDevice.ParentDevice;
            }

            return rootDevice;
        }

    }
}
