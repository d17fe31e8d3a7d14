namespace SimpleViewer.Properties
{
    using System.Resources;

    /// <summary> Resources.resx の文字列 </summary>
    internal static class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("SimpleViewer.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string ErrorMessage => ResourceManager.GetString("ErrorMessage");
        internal static string CorruptFileErrorMessage => ResourceManager.GetString("CorruptFileErrorMessage");
        internal static string OpenFileDialogTitle => ResourceManager.GetString("OpenFileDialogTitle");
        internal static string OpenFileDialogFilter => ResourceManager.GetString("OpenFileDialogFilter");
        internal static string HistoriesFile => ResourceManager.GetString("HistoriesFile");
        internal static string PaperCursor => ResourceManager.GetString("PaperCursor");
        internal static string RockCursor => ResourceManager.GetString("RockCursor");
    }
}
