/*
 * Drives a two-step WPF form. A login through WSKTPReader.login stores the returned username and
 * unlocks the KTP panel. A save then gathers the panel's text boxes into a dataPeserta, stamps it
 * with that username and sends it through simpanktp. Replies appear through showMessage: every
 * save reply, and a login reply only when it fails.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using ktp;

namespace After
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml: the operator logs in, then sends the data of a KTP.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Stays null until a login succeeds, then is sent as USERID with every saved record.
        /// </summary>
        private string username;

        public MainWindow()
        {
            InitializeComponent();
            txtUsername.Focus();
        }

        private async void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            // The await resumes on the UI thread, so the controls below can be set directly.
            WSKTPReader.userLogin user = await new WSKTPReader().login(txtUsername.Text, txtPassword.Password);
            // Success is recognised only by the string "200". Any other code, such as "500" for a
            // wrong password, leaves the panel untouched and shows errmsg.
            if (user.errcode == "200")
            {
                username = user.username;
                lblNama.Text = user.nama;
                pnlKTP.IsEnabled = true;
            }
            else
            {
                showMessage(user.errmsg);
            }
        }

        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            setting settingForm = new setting();
            settingForm.Show();
        }

        private async void btnSimpan_Click(object sender, RoutedEventArgs e)
        {
            // Fields are copied as raw text with no checks here, so a rejection such as an empty
            // NIK comes back as the service's errmsg.
            WSKTPReader.dataPeserta peserta = new WSKTPReader.dataPeserta();
            peserta.NIK = txtNIK.Text;
            peserta.NAMA = txtNAMA.Text;
            peserta.TMPLAHIR = txtTMPLAHIR.Text;
            peserta.TGLLAHIR = txtTGLLAHIR.Text;
            peserta.JENKEL = txtJENKEL.Text;
            peserta.GOLDARAH = txtGOLDARAH.Text;
            peserta.ALAMAT = txtALAMAT.Text;
            peserta.RT = txtRT.Text;
            peserta.RW = txtRW.Text;
            peserta.KELDESA = txtKELDESA.Text;
            peserta.KECAMATAN = txtKECAMATAN.Text;
            peserta.AGAMA = txtAGAMA.Text;
            peserta.STATUSKAWIN = txtSTATUSKAWIN.Text;
            peserta.PEKERJAAN = txtPEKERJAAN.Text;
            peserta.KEWARGANEGARAAN = txtKEWARGANEGARAAN.Text;
            peserta.BERLAKU = txtBERLAKU.Text;
            peserta.PROVINSI = txtPROVINSI.Text;
            peserta.KOTA = txtKOTA.Text;
            peserta.USERID = username;

            WSKTPReader.WSResponse response = await new WSKTPReader().simpanktp(peserta);
            showMessage(response.errmsg);
        }

        private void showMessage(string msg)
        {
            // Every call replaces the queue with a new one holding messages for 1000 ms, so
            // messages waiting in the old queue are not carried over.
            snackBar.MessageQueue = new MaterialDesignThemes.Wpf.SnackbarMessageQueue(TimeSpan.FromMilliseconds(1000));
            // The queue is read into a local on the UI thread because the task below runs
            // elsewhere, and WPF throws when a dependency property is read off its thread.
            var messageQueue = snackBar.MessageQueue;
            // The task is not awaited, so the handler returns before the message is queued.
            Task.Factory.StartNew(() => messageQueue.Enqueue(msg));
        }
    }
}
