/*
 * Lets the user edit the connection settings kept in GlobalVariable: the fingerprint machine flag,
 * the KTP reader flag with its connection type (USB or LAN) and IP address, and the web service
 * URL. The constructor copies the current globals into the controls, and the checkbox and combo
 * handlers keep the IP box enabled only when the KTP reader is on with LAN. On save, cekValid must
 * pass before anything is written to After.ini and copied back into the globals. The first save
 * during startup also opens MainWindow.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Net;

namespace After
{
    /// <summary>
    /// Interaction logic for setting.xaml
    /// </summary>
    public partial class setting : Window
    {
        public setting()
        {
            InitializeComponent();


            // Koneksi Finger
            if (GlobalVariable.MesinFP == "0" || GlobalVariable.MesinFP == "")
            {
                // An empty value and "0" both mean off, and any other value counts as on.
                chkfp.IsChecked = false;
            }
            else
            {
                chkfp.IsChecked = true;
            }
            // Koneksi Finger

            // WebService
            txtURL.Text = GlobalVariable.WSURL;
            // WebService

            // Koneksi KTP
            cmbKoneksi.Text = GlobalVariable.KoneksiMesin;
            // With the KTP reader off, the connection combo and IP box are both disabled. With it
            // on, the IP box is enabled only when the connection is "LAN".
            if (GlobalVariable.KTPReader == "0" || GlobalVariable.KTPReader == "")
            {
                chkktp.IsChecked = false;
                cmbKoneksi.IsEnabled = false;
                txtIPLAN.IsEnabled = false;
            }
            else
            {
                chkktp.IsChecked = true;
                cmbKoneksi.IsEnabled = true;
                if (GlobalVariable.KoneksiMesin == "LAN")
                {
                    txtIPLAN.IsEnabled = true;
                }
                else
                {
                    txtIPLAN.IsEnabled = false;
                }
            }
            // Koneksi KTP

            // IP Mesin
            txtIPLAN.Text = GlobalVariable.IPMesin;
            // IP Mesin

            txtURL.Focus();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnSimpan_Click(object sender, RoutedEventArgs e)
        {
            if (cekValid() == true)
            {
                // The path comes from the running assembly's folder, so After.ini sits beside the
                // executable whatever the working directory is.
                INIFile ini = new INIFile(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\After.ini");

                if (chkfp.IsChecked == true)
                {
                    ini.Write("AfterSetting", "MesinFP", "1");
                    GlobalVariable.MesinFP = "1";
                }
                else
                {
                    ini.Write("AfterSetting", "MesinFP", "0");
                    GlobalVariable.MesinFP = "0";
                }
                if (chkktp.IsChecked == true)
                {
                    ini.Write("AfterSetting", "KTPReader", "1");
                    GlobalVariable.KTPReader = "1";
                }
                else
                {
                    ini.Write("AfterSetting", "KTPReader", "0");
                    GlobalVariable.KTPReader = "0";
                }
                // These three keys are written even when the KTP reader is unchecked, so the last
                // values typed are kept.
                ini.Write("AfterSetting", "KoneksiMesin", cmbKoneksi.Text);
                ini.Write("AfterSetting", "IPMesin", txtIPLAN.Text);
                // The slash check below reads the last character, which relies on cekValid having
                // already rejected an empty URL.
                ini.Write("AfterSetting", "WSURL", txtURL.Text);

                // The global gets the trailing "/" that readini gives it; After.ini keeps the URL as typed.
                GlobalVariable.WSURL = (txtURL.Text.Substring(txtURL.Text.Length - 1, 1) == "/") ? txtURL.Text : txtURL.Text + @"/";
                GlobalVariable.KoneksiMesin = cmbKoneksi.Text;
                GlobalVariable.IPMesin = txtIPLAN.Text;

                // A startUp of 0 means the main window is not open yet because the settings were
                // incomplete at start. Only this first save opens it; later saves just close this
                // window.
                if (GlobalVariable.startUp == 0)
                {
                    GlobalVariable.startUp = 1;
                    MainWindow mw = new MainWindow();
                    mw.Show();
                }
                this.Close();
            }




        }

        public static bool CheckURLValid(string strURL)
        {
            Uri uriResult;
            return Uri.TryCreate(strURL, UriKind.Absolute, out uriResult)
                && (uriResult.Scheme == Uri.UriSchemeHttp
                || uriResult.Scheme == Uri.UriSchemeHttps);
        }

        private void chkktp_Checked(object sender, RoutedEventArgs e)
        {
            cmbKoneksi.IsEnabled = true;
            if (cmbKoneksi.Text == "LAN")
            {
                txtIPLAN.IsEnabled = true;
            }
            else
            {
                txtIPLAN.IsEnabled = false;
            }
        }

        private void chkktp_Unchecked(object sender, RoutedEventArgs e)
        {
            cmbKoneksi.IsEnabled = false;
            txtIPLAN.IsEnabled = false;
        }

        private void cmbKoneksi_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selected item is read as a ComboBoxItem with text content. Choosing USB clears
            // the IP, so a USB setup saves an empty IPMesin.
            if (((sender as ComboBox).SelectedItem as ComboBoxItem).Content.ToString() == "USB")
            {
                txtIPLAN.Text = "";
                txtIPLAN.IsEnabled = false;
            }
            else
            {
                txtIPLAN.IsEnabled = true;
            }
            
        }

        /// <summary>
        /// The first four checks form an else-if chain that reports only the first KTP or URL
        /// problem. The later URL-form and no-machine checks run regardless and overwrite msg, so
        /// the snackbar shows the last failure found. For example, an empty URL with both machines
        /// unchecked shows "Harap Pilih Salah Satu Mesin".
        /// </summary>
        private bool cekValid()
        {
            bool result = true;
            string msg = "";

            if (String.IsNullOrEmpty(cmbKoneksi.Text) && chkktp.IsChecked == true)
            {
                result = false;
                msg = "Koneksi Mesin Harus Diisi";
            }
            else if (cmbKoneksi.Text == "LAN" && String.IsNullOrEmpty(txtIPLAN.Text) && chkktp.IsChecked == true)
            {
                result = false;
                msg = "IP LAN Harus Diisi";
            }
            else if (String.IsNullOrEmpty(txtURL.Text))
            {
                result = false;
                msg = "URL Mesin Harus Diisi";
            }
            else
            {
                IPAddress ipAddr;
                // The IP format is checked only when the KTP reader is on and an IP was typed, and
                // only if all earlier checks in the chain passed.
                if (!String.IsNullOrEmpty(txtIPLAN.Text) && chkktp.IsChecked == true && IPAddress.TryParse(txtIPLAN.Text, out ipAddr) == false)
                {
                    result = false;
                    msg = "IP Address Salah";
                }
            }


            if (!String.IsNullOrEmpty(txtURL.Text) && !CheckURLValid(txtURL.Text))
            {
                result = false;
                msg = "URL Tidak Valid";
            }

            if (chkfp.IsChecked == false && chkktp.IsChecked == false)
            {
                result = false;
                msg = "Harap Pilih Salah Satu Mesin";
            }

            if (!result)
            {
                // A fresh queue with a one-second display time is assigned on each failure, and
                // the message is enqueued from a background task.
                snackBarSimpan.MessageQueue = new MaterialDesignThemes.Wpf.SnackbarMessageQueue(TimeSpan.FromMilliseconds(1000));
                var messageQueue = snackBarSimpan.MessageQueue;
                //the message queue can be called from any thread
                Task.Factory.StartNew(() => messageQueue.Enqueue(msg));
            }

            return result;
        }
    }
}
