/*
 * Lets the user pick one of three scan modes and reports the choice through Confirmed and
 * SelectedMode, which the caller reads after the window closes. The close button leaves Confirmed
 * false. Start maps the checked option to a mode, and for Offline it also requires a Yes in a
 * reboot warning before confirming.
 */
using System.Windows;
using System.Windows.Input;

namespace QuaviTec
{
    public partial class DefenderScanDialog : Window
    {
        public enum Mode { Quick, Full, Offline }

        public bool Confirmed { get; private set; }
        /// <summary>
        /// Defaults to Offline, the same mode Start_Click falls back to when neither Quick nor Full
        /// is checked.
        /// </summary>
        public Mode SelectedMode { get; private set; } = Mode.Offline;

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
            if (OptQuick.IsChecked == true)   SelectedMode = Mode.Quick;
            else if (OptFull.IsChecked == true) SelectedMode = Mode.Full;
            else                               SelectedMode = Mode.Offline;

            if (SelectedMode == Mode.Offline)
            {
                var warn = MessageBox.Show(this,
                    "Der Offline-Boot-Scan startet den PC innerhalb der nächsten 1–2 Minuten neu.\n\n" +
                    "Bitte vorher alle offenen Programme schließen und ungesicherte Arbeiten speichern.\n\n" +
                    "Wirklich jetzt anstoßen?",
                    "Offline-Scan – Reboot bestätigen",
                    MessageBoxButton.YesNo, MessageBoxImage.Warning);
                // Answering No returns without closing, so the dialog stays open and the user can
                // pick another mode.
                if (warn != MessageBoxResult.Yes) return;
            }

            Confirmed = true;
            Close();
        }
    }
}
