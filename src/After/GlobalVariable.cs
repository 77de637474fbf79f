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
        /// Stays 0 until the first successful save, which opens the main window and sets it to 1.
        /// </summary>
        public static int startUp = 0;
        public static string AppVersion = "2:2";
        public static bool getListAlasan = false;
    }
}
