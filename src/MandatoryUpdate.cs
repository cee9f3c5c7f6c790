/*
 * Runs a blocking update check at startup. Enforce fetches the manifest under a 6 s limit. When
 * the feed version is newer and the per-version attempt counter is below the cap, it shows
 * MandatoryUpdateWindow modally and tells the caller to quit. The window downloads the installer
 * through AppUpdater, bumps the counter via a callback, launches the installer and closes itself.
 * The counter is kept under the keys ForcedUpdateVersion and ForcedUpdateTries in whatever store
 * the caller's get and set delegates reach.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Interop;
using System.Runtime.InteropServices;

namespace QuaviTec
{
    /// <summary>
    /// Startup gate. A newer approved version must be installed before use; "quit" simply
    /// skips THIS launch – no license logic, the old build runs happily and the next start asks
    /// again. Any failure (offline, blocked endpoint, count broken) means "start normally", never
    /// "app unusable".
    /// </summary>
    internal static class MandatoryUpdate
    {
        private const int MaxTries = 3; // after three install attempts for a version the gate steps aside

        /// <returns>true if the app should quit (the installer then finishes the update).</returns>
        public static bool Enforce(string appName, bool dark,
                                   Func<string, string> get, Action<string, string> set)
        {
            AppUpdater.Manifest? m;
            try
            {
                // Offline / blocked feed → fall through silently. 6 s cap keeps a dead
                // network from turning the startup gate into a stall.
                var t = System.Threading.Tasks.Task.Run(() => AppUpdater.FetchManifestAsync());
                if (!t.Wait(TimeSpan.FromSeconds(6))) return false; // network dead
                m = t.Result;                                        // null = no / unusable manifest
            }
            catch { return false; }
            // A null manifest, or a version that is not strictly newer (including an unparsable
            // one), skips the gate.
            if (m is null || !AppUpdater.IsNewer(m.Version, AppUpdater.CurrentVersion())) return false;

            // A missing or non-numeric stored value leaves tries at 0.
            int.TryParse(get("ForcedUpdateTries") ?? "0", out int tries);
            // The cap applies only to the version that was counted. After three attempts for
            // 2.0.0, a feed still offering 2.0.0 lets the app start normally. A later 2.1.0 no
            // longer matches the stored version, so the gate shows again.
            if (get("ForcedUpdateVersion") == m.Version && tries >= MaxTries) return false;

            var w = new MandatoryUpdateWindow(appName, m, dark,
                () => { int n = get("ForcedUpdateVersion") == m.Version ? tries : 0; set("ForcedUpdateVersion", m.Version); set("ForcedUpdateTries", (n + 1).ToString()); });
            w.ShowDialog();
            // Returns true whether the user installed or chose quit, because closing the dialog
            // either way ends this launch.
            return true;
        }
    }

    /// <summary>
    /// Modal dialog built entirely in code; the update button drives StartAsync, and the quit
    /// button just closes the window.
    /// </summary>
    internal sealed class MandatoryUpdateWindow : Window
    {
        private readonly AppUpdater.Manifest _m;
        private readonly Action _countTry;
        private readonly TextBlock _status;
        private readonly Button _now;
        /// <summary>
        /// Blocks a second click from starting a parallel download while one is in progress.
        /// </summary>
        private bool _busy;

        public MandatoryUpdateWindow(string appName, AppUpdater.Manifest m, bool dark, Action countTry)
        {
            _m = m;
            _countTry = countTry;

            var bg = new SolidColorBrush(dark ? Color.FromRgb(23, 24, 31) : Color.FromRgb(247, 247, 251));
            var fg = new SolidColorBrush(dark ? Color.FromRgb(238, 240, 246) : Color.FromRgb(31, 35, 48));
            var dim = new SolidColorBrush(dark ? Color.FromRgb(161, 161, 170) : Color.FromRgb(102, 99, 122));
            var line = new SolidColorBrush(dark ? Color.FromRgb(58, 60, 74) : Color.FromRgb(208, 210, 220));
            var accent = new SolidColorBrush(Color.FromRgb(91, 107, 245));

            Title = appName + " – " + I18n.T("upd_required");
            Width = 560; SizeToContent = SizeToContent.Height; ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Background = bg; Foreground = fg; FontFamily = new FontFamily("Segoe UI");
            Topmost = true;
            // Topmost is held only until the window has loaded and been activated. This brings the
            // dialog to the front at startup without pinning it above other windows afterwards.
            Loaded += (_, __) => { Activate(); Topmost = false; };
            SourceInitialized += (_, __) =>
            {
                // The attribute takes a 4-byte integer flag; any failure is swallowed because the
                // call only affects title bar colours.
                int v = dark ? 1 : 0;
                try { DwmSetWindowAttribute(new WindowInteropHelper(this).Handle, DWMWA_USE_IMMERSIVE_DARK_MODE, ref v, 4); }
                catch { }
            };

            var root = new StackPanel { Margin = new Thickness(26, 22, 26, 20) };
            // Local helper that creates a wrapping TextBlock with the given top margin, appends it
            // to root and returns it, which lets _status keep a reference.
            TextBlock T(string text, double size, FontWeight weight, Brush brush, double top)
            {
                var tb = new TextBlock { Text = text, FontSize = size, FontWeight = weight,
                                         Foreground = brush, TextWrapping = TextWrapping.Wrap,
                                         Margin = new Thickness(0, top, 0, 0) };
                root.Children.Add(tb);
                return tb;
            }

            T(I18n.T("upd_required"), 21, FontWeights.Bold, accent, 0);
            T(I18n.T("upd_available", m.Version) + "  (" + I18n.T("upd_installed", AppUpdater.CurrentVersion()) + ")",
              14, FontWeights.SemiBold, fg, 8);
            T(I18n.T("upd_required_text"), 14, FontWeights.Normal, fg, 8);
            // Line breaks are flattened to spaces so the notes read as one paragraph.
            string notes = (m.NotesFor(I18n.Lang) ?? "").Replace("\n", " ").Trim();
            // Example: a 400-character note is shown as its first 257 characters plus " …", which
            // is 259 in total.
            if (notes.Length > 260) notes = notes.Substring(0, 257) + " …";
            if (notes.Length > 0) T(notes, 12.5, FontWeights.Normal, dim, 10);
            _status = T("", 12.5, FontWeights.Normal, dim, 10);

            var btns = new StackPanel { Orientation = Orientation.Horizontal,
                                        HorizontalAlignment = HorizontalAlignment.Right,
                                        Margin = new Thickness(0, 18, 0, 0) };
            _now = new Button { Content = I18n.T("upd_now"), Padding = new Thickness(22, 9, 22, 9),
                                FontSize = 14, FontWeight = FontWeights.SemiBold, Foreground = Brushes.White,
                                Background = accent, BorderBrush = accent, IsDefault = true, Cursor = System.Windows.Input.Cursors.Hand };
            var quit = new Button { Content = I18n.T("upd_quit"), Padding = new Thickness(22, 9, 22, 9),
                                    FontSize = 14, Margin = new Thickness(10, 0, 0, 0),
                                    Foreground = fg, Background = bg, BorderBrush = line,
                                    Cursor = System.Windows.Input.Cursors.Hand };
            _now.Click += async (_, __) => await StartAsync();
            quit.Click += (_, __) => Close();
            btns.Children.Add(_now); btns.Children.Add(quit);
            root.Children.Add(btns);
            Content = root;
        }

        private async System.Threading.Tasks.Task StartAsync()
        {
            // On success the window closes after a 300 ms pause that gives the installer time to
            // start. On failure the button is re-enabled, the exception message is shown, and no
            // try is counted, because _countTry runs only after a successful download.
            if (_busy) return;
            _busy = true; _now.IsEnabled = false;
            _status.Text = I18n.T("upd_downloading", 0);
            try
            {
                var prog = new Progress<int>(p => _status.Text = I18n.T("upd_downloading", p));
                string path = await AppUpdater.DownloadAsync(_m, prog, System.Threading.CancellationToken.None);
                _status.Text = I18n.T("upd_starting");
                _countTry();                      // count BEFORE handing over – tries are what stop the gate
                AppUpdater.RunInstaller(path);
                await System.Threading.Tasks.Task.Delay(300);
                Close();                          // app quits → installer upgrades silently
            }
            catch (Exception ex)
            {
                _busy = false; _now.IsEnabled = true;
                _status.Text = I18n.T("upd_failed", ex.Message);
            }
        }

        [DllImport("dwmapi.dll")]
        private static extern int DwmSetWindowAttribute(IntPtr hwnd, int attr, ref int value, int size);
        private const int DWMWA_USE_IMMERSIVE_DARK_MODE = 20;
    }
}
