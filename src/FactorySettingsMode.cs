namespace Nano3FactorySettings
{
    /// <summary>
    /// Factory settings the drive runs on: the standard (Zallanex) ones or the OEM ones.
    /// </summary>
    enum FactorySettingsMode
    {
        ZallanexMode,
        OEMMode,
    }
}
