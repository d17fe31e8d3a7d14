/*
 * Application settings described in Settings.settings beside this file: the options, window size,
 * view mode, render mode and ten history paths are user-scoped and written back by Save(); the
 * version lines shown by the version dialog are application-scoped.
 */
namespace SimpleViewer.Properties
{
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the only instance so that every access to its values takes a lock.
        /// Every caller of Default shares this one object and its values.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Until a value is stored for the user, the DefaultSettingValue text is converted to the
        /// property type, so this starts as false.
        /// </summary>
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool bSaveWndSize
        {
            // The indexer returns object, so the getter unboxes it to the declared type. The key
            // text must match the setting's name.
            get { return (bool)this["bSaveWndSize"]; }
            set { this["bSaveWndSize"] = value; }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool bSaveDockCtrlLayout
        {
            get { return (bool)this["bSaveDockCtrlLayout"]; }
            set { this["bSaveDockCtrlLayout"] = value; }
        }

        /// <summary>
        /// This is the only flag here that starts as true.
        /// </summary>
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("True")]
        public bool bSynchroList
        {
            get { return (bool)this["bSynchroList"]; }
            set { this["bSynchroList"] = value; }
        }

        /// <summary>
        /// The default text is converted to the enum by name, so ViewMode must keep a member named
        /// Normal.
        /// </summary>
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("Normal")]
        public global::SimpleViewer.ViewMode PicViewMode
        {
            get { return (global::SimpleViewer.ViewMode)this["PicViewMode"]; }
            set { this["PicViewMode"] = value; }
        }

        /// <summary>
        /// The default is parsed by name into a BitmapScalingMode member.
        /// </summary>
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("HighQuality")]
        public global::System.Windows.Media.BitmapScalingMode RenderMode
        {
            get { return (global::System.Windows.Media.BitmapScalingMode)this["RenderMode"]; }
            set { this["RenderMode"] = value; }
        }

        /// <summary>
        /// The smallest window starts at 400 by 300 and the first size at 900 by 650. Each can be
        /// changed and saved separately.
        /// </summary>
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("400")]
        public double WndMinWidth
        {
            get { return (double)this["WndMinWidth"]; }
            set { this["WndMinWidth"] = value; }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("300")]
        public double WndMinHeight
        {
            get { return (double)this["WndMinHeight"]; }
            set { this["WndMinHeight"] = value; }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("900")]
        public double WndIniWidth
        {
            get { return (double)this["WndIniWidth"]; }
            set { this["WndIniWidth"] = value; }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("650")]
        public double WndIniHeight
        {
            get { return (double)this["WndIniHeight"]; }
            set { this["WndIniHeight"] = value; }
        }

        /// <summary>
        /// The starting window position is 100,100, in the same units as the sizes.
        /// </summary>
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("100")]
        public double WndIniPosX
        {
            get { return (double)this["WndIniPosX"]; }
            set { this["WndIniPosX"] = value; }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("100")]
        public double WndIniPosY
        {
            get { return (double)this["WndIniPosY"]; }
            set { this["WndIniPosY"] = value; }
        }

        /// <summary>
        /// There are ten history slots, HistoryFilePath1 to HistoryFilePath10. Each is a separate
        /// setting with its own key, so each slot is read and written through its own property.
        /// </summary>
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("")]
        public string HistoryFilePath1
        {
            get { return (string)this["HistoryFilePath1"]; }
            set { this["HistoryFilePath1"] = value; }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("")]
        public string HistoryFilePath2
        {
            get { return (string)this["HistoryFilePath2"]; }
            set { this["HistoryFilePath2"] = value; }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("")]
        public string HistoryFilePath3
        {
            get { return (string)this["HistoryFilePath3"]; }
            set { this["HistoryFilePath3"] = value; }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("")]
        public string HistoryFilePath4
        {
            get { return (string)this["HistoryFilePath4"]; }
            set { this["HistoryFilePath4"] = value; }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("")]
        public string HistoryFilePath5
        {
            get { return (string)this["HistoryFilePath5"]; }
            set { this["HistoryFilePath5"] = value; }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("")]
        public string HistoryFilePath6
        {
            get { return (string)this["HistoryFilePath6"]; }
            set { this["HistoryFilePath6"] = value; }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("")]
        public string HistoryFilePath7
        {
            get { return (string)this["HistoryFilePath7"]; }
            set { this["HistoryFilePath7"] = value; }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("")]
        public string HistoryFilePath8
        {
            get { return (string)this["HistoryFilePath8"]; }
            set { this["HistoryFilePath8"] = value; }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("")]
        public string HistoryFilePath9
        {
            get { return (string)this["HistoryFilePath9"]; }
            set { this["HistoryFilePath9"] = value; }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("")]
        public string HistoryFilePath10
        {
            get { return (string)this["HistoryFilePath10"]; }
            set { this["HistoryFilePath10"] = value; }
        }

        /// <summary>
        /// Application-scoped settings have only a getter: they cannot be changed through these
        /// properties, and Save() does not write them. The value comes from the application's
        /// configuration, or else from the default text.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("1.0.0")]
        public string App_Version
        {
            get { return (string)this["App_Version"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("Windows")]
        public string App_Environment
        {
            get { return (string)this["App_Environment"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("")]
        public string App_Developer
        {
            get { return (string)this["App_Developer"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("")]
        public string App_License
        {
            get { return (string)this["App_License"]; }
        }
    }
}
