namespace Nano3FactorySettings.Properties
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal Resources()
        {
        }

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("Nano3FactorySettings.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string TITLE_FACTORY_SETTINGS_TITLE_DIALOGBOX { get { return ResourceManager.GetString("TITLE_FACTORY_SETTINGS_TITLE_DIALOGBOX"); } }

        internal static string ErrorNoError { get { return ResourceManager.GetString("ErrorNoError"); } }

        internal static string ErrorOnlineCustomize { get { return ResourceManager.GetString("ErrorOnlineCustomize"); } }

        internal static string ErrorOfflineCustomize { get { return ResourceManager.GetString("ErrorOfflineCustomize"); } }

        internal static string ErrorCustomize { get { return ResourceManager.GetString("ErrorCustomize"); } }

        internal static string FCSCusCurrentOperationLabel { get { return ResourceManager.GetString("FCSCusCurrentOperationLabel"); } }

        internal static string FCSCusWarningLabel { get { return ResourceManager.GetString("FCSCusWarningLabel"); } }

        internal static global::System.Drawing.Bitmap info { get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("info"); } }
    }
}
