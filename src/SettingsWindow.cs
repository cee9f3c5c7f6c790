/*
 * Edits theme and language preferences, runs a manual update check and opens links. Each change is
 * saved through IsuSettings at once and applied live. _loading mutes the Checked and
 * SelectionChanged handlers while controls are set from code. With a MainWindow, language changes
 * also refresh its texts and the update check runs through it; with null, the window works on its
 * own.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace QuaviTec
{
    /// <summary>
    /// Preferences / updater / about window. The main window passes
    /// itself in; standalone use just passes null.
    /// </summary>
    public partial class SettingsWindow : Window
    {
        private readonly MainWindow _main;
        /// <summary>
        /// Starts true because setting IsChecked in the constructor raises Mode_Checked, which
        /// would otherwise save the value just read.
        /// </summary>
        private bool _loading = true;

        public SettingsWindow(MainWindow main)
        {
            _main = main;
            InitializeComponent();
            // Any other ThemeMode, including an empty one, selects the system option.
            switch (App.ThemeMode)
            {
                case "light": ModeLight.IsChecked = true; break;
                case "dark":  ModeDark.IsChecked = true; break;
                default:      ModeSystem.IsChecked = true; break;
            }
            FillLanguages();
            RefreshTexts();
            _loading = false;
        }

        private void FillLanguages()
        {
            LangCombo.Items.Clear();
            // Index 0 is always the follow-the-system entry, so the language at position n in
            // I18n.Languages sits at combo index n + 1.
            LangCombo.Items.Add(I18n.T("mode_system") + " (" + I18n.NameOf(I18n.Detect()) + ")");
            foreach (string[] l in I18n.Languages)
                LangCombo.Items.Add(l[1]); // native names

            string saved = IsuSettings.Get("Lang", "");
            int idx = 0;
            // An empty or unknown saved code leaves index 0 selected. If codes repeat, the last
            // match wins.
            for (int i = 0; i < I18n.Languages.Length; i++)
                if (I18n.Languages[i][0] == saved) idx = i + 1;
            LangCombo.SelectedIndex = idx;
        }

        private void RefreshTexts()
        {
            InstalledText.Text = I18n.T("upd_installed", AppUpdater.CurrentVersion());
            AboutText.Text = I18n.T("about_text", AppUpdater.CurrentVersion());
        }

        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left) DragMove();
        }

        private void Close_Click(object sender, RoutedEventArgs e) { Close(); }

        private void Mode_Checked(object sender, RoutedEventArgs e)
        {
            if (_loading) return;
            string mode = ModeLight.IsChecked == true ? "light"
                        : ModeDark.IsChecked == true ? "dark" : "system";
            IsuSettings.Set("ThemeMode", mode);
            App.ApplyTheme();
        }

        private void LangCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_loading || LangCombo.SelectedIndex < 0) return;
            // Index 0 saves an empty code. For example, index 2 saves I18n.Languages[1][0].
            string code = LangCombo.SelectedIndex == 0
                ? ""
                : I18n.Languages[LangCombo.SelectedIndex - 1][0];
            IsuSettings.Set("Lang", code);
            I18n.Init(code);
            _loading = true; // refilling fires again
            // The list is rebuilt so that the system entry's label appears in the newly chosen
            // language.
            FillLanguages();
            _loading = false;
            RefreshTexts();
            if (_main != null) _main.RefreshTexts();
        }

        private async void CheckNow_Click(object sender, RoutedEventArgs e)
        {
            // The button stays disabled across the await, so a second check cannot start while one
            // is running.
            CheckNowBtn.IsEnabled = false;
            CheckStatus.Text = I18n.T("upd_checking");
            // A null manifest from either path is reported as offline.
            var m = _main != null
                ? await _main.CheckForUpdateAsync(true)
                : await AppUpdater.FetchManifestAsync();
            if (m == null)
                CheckStatus.Text = I18n.T("upd_offline");
            else if (AppUpdater.IsNewer(m.Version, AppUpdater.CurrentVersion()))
            {
                CheckStatus.Text = I18n.T("upd_available", m.Version);
                // The main window owns the update flow; without one the message stays shown.
                if (_main != null) { Close(); return; }
            }
            else
                CheckStatus.Text = I18n.T("upd_none");
            // Reached unless a main window took over an update that was found.
            CheckNowBtn.IsEnabled = true;
        }

        private void Donate_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.OpenUrl(this, "https://ko-fi.com/sampledev");
        }

        private void Link_Click(object sender, MouseButtonEventArgs e)
        {
            if (sender is FrameworkElement t && t.Tag is string url) MainWindow.OpenUrl(this, url);
        }
    }
}
