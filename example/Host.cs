/*
 * Builds an in-memory host so the plug-in can run outside the real program. It holds a kernel that
 * keeps the function manager and the parameter model by path, a separate environment brick for
 * status-bar and state attributes, and two devices that share one protocol link. Screens are
 * registered as factories, so each display builds a new screen. Construction order matters: the
 * devices need the kernel and the link, and the keypad needs the drive as its parent. Value reads
 * attributes back afterwards for printing.
 */
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using DD.FM.Architecture;
using DD.PrM.Architecture;
using DD.ProtMgr.Architecture;
using DD.SysDev.Architecture;
using Nano3FactorySettings.online;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using Ps3ParametersManager;

namespace Nano3FactorySettings.Example
{
    /// <summary>
    /// The host's part: the kernel, the function manager with the plug-in's screens, the parameter
    /// model, the status bar, the device tree with the drive, and the plug-in's services on it.
    /// </summary>
    public class Host
    {
        /// <summary>
        /// The kernel keys its elements in a dictionary, so the plug-in finds them only by these
        /// exact strings.
        /// </summary>
        public const string FunctionManagerPath = "ATV12#FunctionModule#FunctionModule.DD.UserFunctions";
        public const string ParameterModelPath = "ATV12#DEV#Drive#DeviceModule.CD.ParameterModel";
        /// <summary>
        /// Attribute paths are split on '|' into node keys. The last key names the attribute, and
        /// the keys before it become nodes when the attribute is added.
        /// </summary>
        public const string CGTYPath = "MDL#DeviceParameters|CFG#RAM|PRM#CGTY|ATB#Value";
        public const string ExclusionGroupPath = "MDL#DeviceParameters|GRP#FactorySettings|GRP#factory settings|ATB#FactorySetting_ExclusionGroup";
        public const string OEMExclusionGroupPath = "MDL#DeviceParameters|GRP#FactorySettings|GRP#OEM factory settings active|ATB#FactorySetting_ExclusionGroup";
        public const string StandardExclusionGroupPath = "MDL#DeviceParameters|GRP#FactorySettings|GRP#=S= factory settings active|ATB#FactorySetting_ExclusionGroup";
        /// <summary>
        /// These status-bar and state paths live in Environment, not in the parameter model, so
        /// Value reaches them only after the Parameters lookup gives null.
        /// </summary>
        public const string WarningLabelPath = "MDL#Environment|CFG#DTMStatusBar|PRM#WarningMessage_Area|ATB#label.Text";
        public const string CurrentOperationLabelPath = "MDL#Environment|CFG#DTMStatusBar|PRM#CurrentOperation_Area|ATB#label.Text";
        public const string ProgressPath = "MDL#Environment|CFG#DTMStatusBar|PRM#ProgressAction_Area|ATB#progressBar.Value";
        public const string SuspendFlagPath = "MDL#Environment|CFG#AdditionnalStates|CFG#FCSStates|PRM#suspendDuringCustomizeSchFCS|ATB#value";
        public const string DeferredCloseId = "DeferredCloseExampleId";

        /// <summary>
        /// Uses a Ps3ParametersManagerBrick as the parameter model. The other constructor lets a
        /// caller pass its own brick.
        /// </summary>
        public Host(bool connected, string cgty, string filesFolder)
            : this(connected, cgty, filesFolder, new Ps3ParametersManagerBrick())
        {
        }

        public Host(bool connected, string cgty, string filesFolder, ParametersManagerBrick parameters)
        {
            Kernel = new Kernel();
            Functions = new FunctionsManagerBrick();
            // Each registration stores a factory, so every display of an id builds a fresh screen.
            // Registering the same id again replaces the earlier factory.
            Functions.RegisterComplexDialogBox(CustomizeNano3FactorySettingsScreen.cCustomizeFactorySettingsId, () => new CustomizeNano3FactorySettingsScreen { Tag = "FactorySettings" });
            Functions.RegisterComplexDialogBox(AskForFactorySettingsScreen.cAskForFactorySettingsId, () => new AskForFactorySettingsScreen());
            Functions.RegisterComplexDialogBox(ResultFromFactorySettingsScreen.cResultFromFactorySettingsId, () => new ResultFromFactorySettingsScreen());
            Functions.RegisterComplexDialogBox("OEMConformationId", () => new OEMConfirmationScreen());
            // The example dialog is registered beside the plug-in's screens so that
            // Program.RunDeferred can show it through the same function manager.
            Functions.RegisterComplexDialogBox(DeferredCloseId, () => new ExampleDeferredDialog());
            Kernel.AddElement(FunctionManagerPath, Functions);

            Parameters = parameters;
            // CGTY stores a short but is read and set by label: 0 is CUS and 10 is OEM.
            // ChangeFromString looks up the label, so "OEM" stores 10. A label missing from the
            // table makes First throw InvalidOperationException.
            CGTY = new EnumAttribute<short>(0, new Dictionary<short, string> { { 0, "CUS" }, { 10, "OEM" } });
            CGTY.ChangeFromString(this, cgty);
            Parameters.Add(CGTYPath, CGTY);
            // The three exclusion-group attributes start at 0, 2 and 1. PrintState prints the
            // first one afterwards, so any change the run makes to it shows in the output.
            Parameters.Add(ExclusionGroupPath, new Int16Attribute(0));
            Parameters.Add(OEMExclusionGroupPath, new Int16Attribute(2));
            Parameters.Add(StandardExclusionGroupPath, new Int16Attribute(1));
            Kernel.AddElement(ParameterModelPath, Parameters);

            // This plain ParametersManagerBrick is never registered in the kernel. It reaches the
            // plug-in only as the drive's ExtraDataParametersManager.
            Environment = new ParametersManagerBrick();
            Environment.Add(WarningLabelPath, new StringAttribute(""));
            Environment.Add(CurrentOperationLabelPath, new StringAttribute(""));
            Environment.Add(ProgressPath, new Int16Attribute(0));
            Environment.Add(SuspendFlagPath, new BooleanAttribute(false));

            // Both devices share this link, so anything sent through either one lands in the same
            // Objects, Commands and ReceivedFiles.
            DriveLink = new ProtocolsManager { IsConnected = connected };
            DeviceModel deviceModel = new DeviceModel(filesFolder, "DownloadDriveV1");
            Drive = new DeviceBrick("Drive", Kernel, DriveLink, null) { ExtraDataParametersManager = Environment, DeviceModel = deviceModel };
            // Creating the keypad with Drive as its parent adds it to Drive.SubDevices under the
            // name Keypad, so Drive must be built first.
            SubDevice = new DeviceBrick("Keypad", Kernel, DriveLink, Drive) { DeviceModel = deviceModel };
            // These objects are not kept, so any effect they have comes from their constructors,
            // one for each device.
            new CustiomizeNano3FactorySettingsDownload(Drive);
            new CustiomizeNano3FactorySettingsDownload(SubDevice);
            // The service is bound to Drive, not to the keypad. Program starts it through Run.
            Function = new CustomizeNano3FactorySettingsService(Drive);
        }

        public Kernel Kernel { get; }
        public FunctionsManagerBrick Functions { get; }
        public ParametersManagerBrick Parameters { get; }
        public EnumAttribute<short> CGTY { get; }
        public ParametersManagerBrick Environment { get; }
        public ProtocolsManager DriveLink { get; }
        public DeviceBrick Drive { get; }
        public DeviceBrick SubDevice { get; }
        public FunctionService Function { get; }

        /// <summary>The value of the attribute at the path, in the parameter model or the environment.</summary>
        public string Value(string path)
        {
            // Parameters is searched first, so a path present in both bricks reads from
            // Parameters. A path found in neither gives null, and AsString then throws
            // NullReferenceException. A path that stops at a node instead of an attribute fails
            // the IAttribute cast.
            return ((IAttribute)(Parameters.GetElement(path) ?? Environment.GetElement(path))).AsString();
        }
    }
}
