/*
 * Lets the user pick a scan mode and reports the choice through SelectedMode and Confirmed, which
 * the caller reads after the window closes. Start_Click maps the radio buttons to a mode, falling
 * back to Offline when neither other option is checked, and asks for a Yes before confirming
 * Offline. Closing through Close_Click leaves Confirmed false.
 */
using System.Windows;
using System.Windows.Input;

namespace QuaviTec
{
    /// <summary>
    /// Mode picker for Microsoft Defender's scan: quick, full or
    /// offline. The offline scan asks for confirmation first.
    /// </summary>
    public partial class DefenderScanDialog : Window
    {
        public enum Mode { Quick, Full, Offline }

        public Mode SelectedMode { get; private set; } = Mode.Offline;
        public bool Confirmed { get; private set; }

        public DefenderScanDialog()
        {
            InitializeComponent();
        }

        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left) DragMove();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Confirmed = false;
            Close();
        }

        private void Start_Click(object sender, RoutedEventArgs e)
        {
            if (OptQuick.IsChecked == true) SelectedMode = Mode.Quick;
            else if (OptFull.IsChecked == true) SelectedMode = Mode.Full;
            else SelectedMode = Mode.Offline;

            if (SelectedMode == Mode.Offline)
            {
                MessageBoxResult r = MessageBox.Show(this,
                    I18n.T("dlg_offline_confirm"),
                    I18n.T("dlg_offline_confirm_title"),
                    MessageBoxButton.YesNo, MessageBoxImage.Warning);
                // Answering No returns without closing, so the dialog stays open for another
                // choice and Confirmed keeps its value.
                if (r != MessageBoxResult.Yes) return;
            }
            Confirmed = true;
            Close();
        }
    }
}
