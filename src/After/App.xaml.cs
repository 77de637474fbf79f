/*
 * Loads settings from an INI file beside the executable into GlobalVariable, then opens the
 * setting window if any of WSURL, KTPReader or MesinFP is empty, and MainWindow otherwise.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;

namespace After
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            readini();
            // KoneksiMesin and IPMesin are not checked here, so they may be empty when MainWindow
            // opens.
            if (String.IsNullOrEmpty(GlobalVariable.WSURL) || String.IsNullOrEmpty(GlobalVariable.KTPReader) || String.IsNullOrEmpty(GlobalVariable.MesinFP))
            {
                setting settingForm = new setting();
                settingForm.Show();
            }
            else
            {
                GlobalVariable.startUp = 1;
                MainWindow loginForm = new MainWindow();
                loginForm.Show();
            }
        }

        private static void readini()
        {
            // The path comes from the assembly's folder rather than the working directory.
            string path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\After.ini";
            INIFile ini = new INIFile(path);
            try
            {
                GlobalVariable.MesinFP = ini.Read("AfterSetting", "MesinFP");
                string url = ini.Read("AfterSetting", "WSURL");
                // Adds a trailing slash unless the value is empty or already ends with one, so
                // "api" becomes "api/". The empty check keeps Substring from getting index -1.
                GlobalVariable.WSURL = (url == "" || url.Substring(url.Length - 1, 1) == "/") ? url : url + @"/";
                GlobalVariable.KTPReader = ini.Read("AfterSetting", "KTPReader");
                GlobalVariable.KoneksiMesin = ini.Read("AfterSetting", "KoneksiMesin");
                GlobalVariable.IPMesin = ini.Read("AfterSetting", "IPMesin");
            }
            catch (Exception)
            {
            }
        }
    }
}
