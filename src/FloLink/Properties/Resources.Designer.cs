namespace FloLink.Properties
{
    /// <summary>
    /// Strongly typed access to Properties/Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new System.Resources.ResourceManager("FloLink.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static string ApplicationName => ResourceManager.GetString("ApplicationName");
        internal static string ApplicationUpdateFileURL => ResourceManager.GetString("ApplicationUpdateFileURL");
        internal static string ApplicationManualURL => ResourceManager.GetString("ApplicationManualURL");
        internal static string ApplicationDemoVideosURL => ResourceManager.GetString("ApplicationDemoVideosURL");
        internal static string ApplicationFeatureRequestURL => ResourceManager.GetString("ApplicationFeatureRequestURL");
        internal static string CustomerSupportForgotPINURL => ResourceManager.GetString("CustomerSupportForgotPINURL");
        internal static System.Drawing.Bitmap fenrinix_large => (System.Drawing.Bitmap)ResourceManager.GetObject("fenrinix_large");
    }
}
