namespace After
{
    class GlobalVariable
    {
        public static string WSURL = "";
        public static string KTPReader = "";
        public static string KoneksiMesin = "";
        public static string IPMesin = "";
        public static string MesinFP = "";
        /// <summary>
        /// Set to 1 when the main window first opens: at start when the settings are complete, else
        /// on the first save of the setting window.
        /// </summary>
        public static int startUp = 0;
        public static string AppVersion = "2:2";
        public static bool getListAlasan = false;
    }
}
