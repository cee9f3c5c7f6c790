/*
 * Runs the main window of a scanner. A scan starts every scanner in parallel over one shared
 * ScanContext. Findings that ask for a hash check are then enriched through MalwareBazaarLookup,
 * sorted and listed. The user can tick findings and hand them to Remediator, which is preceded by
 * a restore point when the process is elevated. The flags _scanning, _cleaning and _updating keep
 * scan, clean and update from overlapping, and the stored summary counters let RefreshTexts
 * rebuild the texts after a language switch. On load the window fetches remote rules, refreshes
 * the whitelist and checks for a newer version, which an update bar can download and install
 * before the app shuts down.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using QuaviTec.Remediation;
using QuaviTec.Scanners;

namespace QuaviTec
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The three views that ShowState switches between: intro panel, progress panel, or result
        /// grid with its action buttons.
        /// </summary>
        private enum ScanState { Idle, Scanning, Results }

        /// <summary>
        /// Bound as ItemsSource in the constructor. It is filled with the sorted findings at the
        /// end of a scan and shrunk by Clean_Click, so its count feeds the results header.
        /// </summary>
        private readonly ObservableCollection<ScanFinding> _findings = new ObservableCollection<ScanFinding>();
        /// <summary>
        /// Set only for the span of one scan, including the hash lookup. Outside that span it is
        /// null, so CancelScan_Click only changes the footer text.
        /// </summary>
        private CancellationTokenSource _cts;
        /// <summary>
        /// Guards scan reentrancy and also blocks the update download and a footer reset by
        /// RefreshTexts.
        /// </summary>
        private bool _scanning;
        /// <summary>
        /// True while Clean_Click runs remediation. It blocks a new scan and an update, and it
        /// keeps RefreshTexts from overwriting the cleaning footer.
        /// </summary>
        private bool _cleaning;
        /// <summary>
        /// Results of the most recent clean only. Clean_Click replaces the list and a new scan
        /// clears it, and SaveReport_Click passes it to the report.
        /// </summary>
        private List<Remediator.ActionResult> _lastActions = new List<Remediator.ActionResult>();

        // Zusammenfassungs-Basis für den Sprachwechsel (zur Laufzeit neu formatieren)
        private int _sumHigh, _sumMed, _sumLow, _sumKnown;
        /// <summary>
        /// Duration of the last scan, scanners plus hash lookup, kept for WriteSummary.
        /// </summary>
        private double _sumSecs;
        /// <summary>
        /// False from the start of a scan until its results are in, so a language switch mid-scan
        /// does not write a header or summary from old counts.
        /// </summary>
        private bool _hasResults;

        public MainWindow()
        {
            InitializeComponent();
            FindingsList.ItemsSource = _findings;
            UpdateAdminBadge();

            // Remote rules are loaded before the whitelist refresh and the footer, so the footer
            // shows whatever Rules.Current holds after the attempt. The update check runs last.
            Loaded += async (s, e) =>
            {
                FooterStatus.Text = I18n.T("footer_loading_rules");
                // A failed remote load is swallowed, so the app continues with the rules already
                // in Rules.Current.
                try { await RemoteRules.LoadAsync(); } catch { }
                ElneliaWhitelist.Refresh();
                SetReadyFooter();
                await CheckForUpdateAsync(manual: false);
            };
        }

        private void SetReadyFooter()
        {
            // Footer text is the rule version plus a suffix saying whether hash lookup is
            // configured.
            FooterStatus.Text = I18n.T("footer_rules", Rules.Current.Version) +
                                (MalwareBazaarLookup.IsConfigured ? I18n.T("hash_on") : I18n.T("hash_off"));
        }

        private void UpdateAdminBadge()
        {
            // Reflects elevation at the moment of the call. The elevate button is hidden once the
            // process runs as administrator.
            if (Elevation.IsAdministrator())
            {
                AdminBadge.Text = I18n.T("badge_admin");
                AdminBadgeBorder.Background = (Brush)FindResource("RiskLow");
                ElevateBtn.Visibility = Visibility.Collapsed;
            }
            else
            {
                AdminBadge.Text = I18n.T("badge_user");
                AdminBadgeBorder.Background = (Brush)FindResource("RiskMedium");
                ElevateBtn.Visibility = Visibility.Visible;
            }
        }

        /// <summary>Wird vom Sprachwechsel aufgerufen: alle festen Texte neu setzen.</summary>
        public void RefreshTexts()
        {
            UpdateAdminBadge();
            // The ready footer is written only when idle, so a language switch does not replace a
            // running scan or clean status.
            if (!_scanning && !_cleaning) SetReadyFooter();
            // Header and summary are rebuilt from the counters stored at scan end. A clean shrinks
            // _findings but leaves those counters unchanged.
            if (_hasResults)
            {
                ResultsHeader.Text = I18n.T("results_count", _findings.Count);
                WriteSummary();
            }
            // Re-renders every row so the item templates are evaluated again.
            FindingsList.Items.Refresh();
            RefreshUpdateBar();
        }

        // --------------------------------------------------------- Fenster

        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left) return;
            // A double click toggles maximize, and a single press starts a window drag.
            if (e.ClickCount == 2)
                MaximizeButton_Click(sender, e);
            else
            {
                // DragMove throws if the left button is no longer down when it runs. That
                // exception is ignored.
                try { DragMove(); } catch { /* ignoriert */ }
            }
        }

        private void MinimizeButton_Click(object sender, RoutedEventArgs e) => WindowState = WindowState.Minimized;

        private void MaximizeButton_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
            // Sets the caption icon glyph to match the new window state.
            MaximizeIcon.Text = WindowState == WindowState.Maximized ? "\uE923" : "\uE922";
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e) => Close();

        // --------------------------------------------------------- Defender

        private void DefenderBtn_Click(object sender, RoutedEventArgs e)
        {
            // Defender scans need administrator rights. A non-elevated process may offer a
            // restart, and then returns either way without scanning.
            if (!Elevation.IsAdministrator())
            {
                if (MessageBox.Show(this, I18n.T("defender_need_admin"), "Power Eraser",
                        MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    Elevation.RestartElevated();
                return;
            }

            var dlg = new DefenderScanDialog { Owner = this };
            dlg.ShowDialog();
            if (!dlg.Confirmed) return;

            DefenderScan.Result res; string label;
            // Any mode other than Quick or Full falls through to the offline scan.
            switch (dlg.SelectedMode)
            {
                case DefenderScanDialog.Mode.Quick:
                    label = I18n.T("def_quick_label"); res = DefenderScan.RunQuick(); break;
                case DefenderScanDialog.Mode.Full:
                    label = I18n.T("def_full_label"); res = DefenderScan.RunFull(); break;
                default:
                    label = I18n.T("def_offline_label"); res = DefenderScan.RunOffline(); break;
            }

            // Success means the scan was started or queued. The footer reports the start, and the
            // offline mode adds a notice that it is queued.
            if (res.Success)
            {
                FooterStatus.Text = I18n.T("def_started", label);
                if (dlg.SelectedMode == DefenderScanDialog.Mode.Offline)
                    MessageBox.Show(this, I18n.T("def_offline_queued"), "Power Eraser",
                        MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                MessageBox.Show(this, I18n.T("def_failed", label, res.Message), "Power Eraser",
                    MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        // --------------------------------------------------------- Scan

        private async void StartScan_Click(object sender, RoutedEventArgs e)
        {
            // Ignores the click while a scan or a clean is in progress.
            if (_scanning || _cleaning) return;
            _scanning = true;
            // Results are marked stale and both the list and the last clean actions are cleared
            // before anything runs.
            _hasResults = false;
            _findings.Clear();
            _lastActions.Clear();
            ScanStatusText.Text = I18n.T("scan_running");
            ScanFoundText.Text = "";
            ShowState(ScanState.Scanning);

            // A fresh token source per scan. The same token reaches the scanners and the hash
            // lookup.
            _cts = new CancellationTokenSource();
            var ctx = new ScanContext
            {
                Cancel = _cts.Token,
                IsAdmin = Elevation.IsAdministrator()
            };
            // Scanners call Status from pool threads. BeginInvoke queues the UI update without
            // blocking the scanner, and the found count is read when the UI runs, so it can be
            // ahead of the message shown.
            ctx.Status = msg => Dispatcher.BeginInvoke(new Action(() =>
            {
                ScanStatusText.Text = msg;
                ScanFoundText.Text = I18n.T("scan_found", ctx.Findings.Count);
            }));

            // Array order does not set run order, because every scanner is started at once below.
            var scanners = new IScanner[]
            {
                new BrowserPushScanner(),
                new BrowserExtensionScanner(),
                new AutostartScanner(),
                new ServiceScanner(),
                new ScheduledTaskScanner(),
                new RemoteAccessScanner(),
                new HostsProxyDnsScanner(),
                new PupScanner(),
                new SuspiciousExeScanner(),
                new DefenderScanner(),
            };

            // The stopwatch spans the scanners and the hash lookup and is stopped only after both.
            var sw = Stopwatch.StartNew();
            // All scanners run at the same time on the thread pool, so anything they share
            // through ctx is touched from several threads at once. The cancel check happens
            // only before a scanner starts; a scanner that is already running must watch
            // ctx.Cancel itself. Every scanner catches its own faults, so the wait cannot throw.
            await Task.WhenAll(scanners.Select(sc => Task.Run(() =>
            {
                if (ctx.Cancel.IsCancellationRequested) return;
                // The scanner name is reported before its Run call, so the status line shows which
                // scanner last started.
                try { ctx.Report(sc.Name + " …"); sc.Run(ctx); }
                catch { /* ein defekter Scanner darf den Lauf nicht stoppen */ }
            })));

            // Hash-Anreicherung der PUP-Funde (falls konfiguriert)
            var enrichCandidates = ctx.Findings
                .Where(f => f.Payload.ContainsKey("enrich_hash") && f.Payload.ContainsKey("path"))
                .ToList();
            // Only findings whose payload has both enrich_hash and path are candidates. With none,
            // no lookup runs and no description changes.
            if (enrichCandidates.Count > 0)
            {
                if (MalwareBazaarLookup.IsConfigured)
                {
                    ScanStatusText.Text = I18n.T("hash_lookup");
                    ScanFoundText.Text = "0 / " + enrichCandidates.Count;
                    // The progress view stays up, so the cancel button still works during the
                    // lookup.
                    ShowState(ScanState.Scanning); // Laufleiste + Abbrechen bleiben
                    var paths = enrichCandidates.Select(f => f.Payload["path"]).ToList();
                    // The progress callback comes off the UI thread and is queued through the
                    // dispatcher. It shows done and total, for example "3 / 7".
                    var lookup = await MalwareBazaarLookup.LookupBatchAsync(paths, ctx.Cancel,
                        (done, total) => Dispatcher.BeginInvoke(new Action(() =>
                            ScanFoundText.Text = done + " / " + total)));
                    // Gleiche Pfade nicht mehrfach (Defender-Treffer + PUP-Funde)
                    var byPath = lookup.GroupBy(r => r.FilePath, StringComparer.OrdinalIgnoreCase)
                                       .ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);
                    // Results are indexed by path ignoring case, with the first result kept per
                    // path, so findings for the same file share one result. A finding with no
                    // result is skipped and keeps its original text and risk.
                    foreach (var f in enrichCandidates)
                    {
                        if (!byPath.TryGetValue(f.Payload["path"], out var r)) continue;
                        f.Payload["sha256"] = r.Sha256;
                        f.Payload["mb_status"] = r.Status.ToString();
                        // A known hash rebuilds title and description and forces the risk to High.
                        // The sort below then lifts it to the top.
                        if (r.Status == MalwareBazaarLookup.Status.Known)
                        {
                            // The family name is used when present and the signature otherwise.
                            // Example: Family "" and Signature "X" gives a title built from "X"
                            // and the file name.
                            f.Title = I18n.T("mb_known_title", string.IsNullOrEmpty(r.Family) ? r.Signature : r.Family, Path.GetFileName(f.Payload["path"]));
                            f.Description = I18n.T("mb_known_desc",
                                string.IsNullOrEmpty(r.Signature) ? I18n.T("mb_nosig") : r.Signature,
                                string.IsNullOrEmpty(r.Tags) ? "" : I18n.T("mb_tags", r.Tags));
                            f.Risk = RiskLevel.High;
                        }
                        else if (r.Status == MalwareBazaarLookup.Status.Unknown)
                        {
                            f.Description += I18n.T("mb_unknown");
                            // Keeps the first 16 hex characters of the hash, or an empty string if
                            // the hash is missing or shorter.
                            f.Payload["sha256_short"] = r.Sha256 != null && r.Sha256.Length >= 16 ? r.Sha256.Substring(0, 16) : "";
                        }
                        else if (r.Status == MalwareBazaarLookup.Status.Error)
                        {
                            // The error message is built from the result's Family field.
                            f.Description += I18n.T("mb_error", r.Family);
                        }
                    }
                }
                else
                {
                    // Without configuration, each candidate only gets the lookup-off note appended
                    // to its description.
                    foreach (var f in enrichCandidates)
                        f.Description += I18n.T("mb_off");
                }
            }

            // _cts and _scanning are cleared only after the hash lookup, so Cancel reaches the
            // lookup, and Clean, Update and a second scan stay blocked for the whole run.
            _cts.Dispose();
            _cts = null;
            _scanning = false;
            sw.Stop();

            // Higher RiskLevel values come first, then known hashes, then titles ignoring case.
            // Example: of two High findings, the one with mb_status "Known" is listed first.
            var found = ctx.Findings
                .OrderByDescending(f => f.Risk)
                .ThenByDescending(f => f.Payload.ContainsKey("mb_status") && f.Payload["mb_status"] == "Known")
                .ThenBy(f => f.Title, StringComparer.OrdinalIgnoreCase)
                .ToList();
            foreach (var f in found)
                _findings.Add(f);

            // Stored for WriteSummary and RefreshTexts. The list itself is not counted again
            // later.
            _sumHigh = found.Count(x => x.Risk == RiskLevel.High);
            _sumMed = found.Count(x => x.Risk == RiskLevel.Medium);
            // Low and Info share the third summary count.
            _sumLow = found.Count(x => x.Risk == RiskLevel.Low || x.Risk == RiskLevel.Info);
            // Known hashes are counted separately and overlap the High count, since every known
            // finding was raised to High.
            _sumKnown = found.Count(x => x.Payload.ContainsKey("mb_status") && x.Payload["mb_status"] == "Known");
            _sumSecs = sw.Elapsed.TotalSeconds;
            _hasResults = true;
            ResultsHeader.Text = I18n.T("results_count", found.Count);
            WriteSummary();
            // Seconds use one decimal in the current culture. For example, 12.345 shows as "12.3",
            // or "12,3" where the comma is the decimal separator.
            FooterStatus.Text = I18n.T("footer_done", found.Count, _sumSecs.ToString("0.0"));
            DetailTitle.Text = I18n.T("detail_pick");
            // The detail pane is emptied, because no finding is picked after a scan.
            DetailDescription.Text = DetailLocation.Text = DetailEvidence.Text = "";
            ShowState(ScanState.Results);
        }

        private void WriteSummary()
        {
            // The known part appears only when _sumKnown is above zero, and the duration is
            // appended as "  ·  12.3 s".
            ResultsSummary.Text = I18n.T("summary", _sumHigh, _sumMed, _sumLow) +
                                  (_sumKnown > 0 ? I18n.T("summary_known", _sumKnown) : "") +
                                  "  ·  " + _sumSecs.ToString("0.0") + " s";
        }

        private void CancelScan_Click(object sender, RoutedEventArgs e)
        {
            // This only signals the token. StartScan_Click still finishes and shows whatever was
            // found up to that point.
            _cts?.Cancel();
            FooterStatus.Text = I18n.T("footer_cancelled");
        }

        private void FindingRow_Click(object sender, MouseButtonEventArgs e)
        {
            // A click on the row's check box only toggles selection and leaves the detail pane as
            // it is.
            if (e.OriginalSource is System.Windows.Controls.CheckBox) return; // Klick auf Checkbox zählt nicht
            // The row's Tag carries its ScanFinding.
            if ((sender as FrameworkElement)?.Tag is ScanFinding f)
                ShowDetail(f);
        }

        private void ShowDetail(ScanFinding f)
        {
            DetailTitle.Text = f.Title;
            DetailDescription.Text = f.Description;
            // An empty location or evidence is replaced with a localized placeholder.
            DetailLocation.Text = string.IsNullOrEmpty(f.Location) ? I18n.T("none_given") : f.Location;
            DetailEvidence.Text = string.IsNullOrEmpty(f.Evidence) ? I18n.T("none") : f.Evidence;
        }

        private void DeselectAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (var f in _findings) f.IsSelected = false;
            // Rows are re-rendered so the check boxes show the changed IsSelected values.
            FindingsList.Items.Refresh();
        }

        private void SelectHigh_Click(object sender, RoutedEventArgs e)
        {
            // Replaces the selection: High findings become ticked and all others are unticked.
            foreach (var f in _findings) f.IsSelected = f.Risk == RiskLevel.High;
            FindingsList.Items.Refresh();
        }

        // --------------------------------------------------------- Bereinigen

        private async void Clean_Click(object sender, RoutedEventArgs e)
        {
            // A snapshot of the ticked findings, so later list changes do not affect this run.
            var picked = _findings.Where(f => f.IsSelected).ToList();
            if (picked.Count == 0)
            {
                MessageBox.Show(this, I18n.T("clean_none"), "Power Eraser", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            // If any picked finding needs admin and the process is not elevated, nothing is
            // cleaned, not even the findings that need no admin. The user can only restart
            // elevated.
            bool needsAdmin = picked.Any(f => f.RequiresAdmin);
            if (needsAdmin && !Elevation.IsAdministrator())
            {
                var r = MessageBox.Show(this,
                    I18n.T("clean_need_admin", picked.Count(f => f.RequiresAdmin), picked.Count),
                    I18n.T("clean_need_admin_title"), MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (r == MessageBoxResult.Yes) Elevation.RestartElevated();
                return;
            }

            var confirm = MessageBox.Show(this,
                I18n.T("clean_confirm", picked.Count),
                I18n.T("clean_confirm_title"), MessageBoxButton.YesNo, MessageBoxImage.Warning);
            if (confirm != MessageBoxResult.Yes) return;

            // The flag and the disabled buttons keep a new scan or a second clean from starting
            // while remediation runs.
            _cleaning = true;
            FooterStatus.Text = I18n.T("footer_cleaning");
            CleanBtn.IsEnabled = false;
            NewScanBtn.IsEnabled = false;

            var rem = new Remediator();
            string restoreDesc = I18n.T("restore_desc");
            // Runs off the UI thread. When elevated, a restore point is attempted first and its
            // outcome written to the quarantine notes. Then each picked finding is applied in list
            // order.
            await Task.Run(() =>
            {
                if (Elevation.IsAdministrator())
                {
                    var rp = RestorePoint.Create(restoreDesc);
                    Quarantine.WriteNote(rp.Success ? "RestorePoint angelegt" : "RestorePoint NICHT angelegt: " + rp.Message);
                }
                foreach (var f in picked)
                    rem.Apply(f);
            });

            _lastActions = rem.Results;
            // Each ActionResult counts as done or failed. Only successful ones remove their
            // finding, so failed findings stay listed and ticked.
            int done = rem.Results.Count(r => r.Success);
            int failed = rem.Results.Count(r => !r.Success);

            // Erfolgreich bearbeitete Funde aus der Liste entfernen
            foreach (var r in rem.Results.Where(x => x.Success))
                _findings.Remove(r.Finding);

            // The quarantine session is appended only when Quarantine reports one.
            FooterStatus.Text = I18n.T("footer_cleaned", done, failed) +
                (string.IsNullOrEmpty(Quarantine.CurrentSession) ? "" : I18n.T("footer_quarantine", Quarantine.CurrentSession));
            // The header now counts remaining findings, using a different text key than after a
            // scan.
            ResultsHeader.Text = I18n.T("results_left", _findings.Count);
            CleanBtn.IsEnabled = true;
            NewScanBtn.IsEnabled = true;
            _cleaning = false;

            if (failed > 0)
                MessageBox.Show(this, I18n.T("clean_failed"), "Power Eraser", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        private void SaveReport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The report gets the current list, which after a clean holds only what remains,
                // plus the last clean's actions.
                string file = ReportWriter.SaveReport(_findings.ToList(), _lastActions);
                var r = MessageBox.Show(this, I18n.T("report_saved", file),
                    "Power Eraser", MessageBoxButton.YesNo, MessageBoxImage.Information);
                // Yes opens the saved file with the shell's default handler.
                if (r == MessageBoxResult.Yes)
                    Process.Start(new ProcessStartInfo(file) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, I18n.T("report_failed", ex.Message), "Power Eraser", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void SettingsBtn_Click(object sender, RoutedEventArgs e)
        {
            // Modal, so the main window waits until the settings window closes.
            new SettingsWindow(this) { Owner = this }.ShowDialog();
        }

        // ========================= UPDATE =================================

        private AppUpdater.Manifest _updateManifest;
        private bool _updating;

        /// <summary>Holt das Manifest und zeigt die Update-Leiste, falls neuer.</summary>
        internal async Task<AppUpdater.Manifest> CheckForUpdateAsync(bool manual)
        {
            // A null manifest means nothing to offer, so the bar stays as it is and null is
            // returned.
            var m = await AppUpdater.FetchManifestAsync();
            if (m == null) return null;
            // Only a newer version is stored and shown. An equal or older manifest is still
            // returned to the caller.
            if (AppUpdater.IsNewer(m.Version, AppUpdater.CurrentVersion()))
            {
                _updateManifest = m;
                RefreshUpdateBar();
            }
            return m;
        }

        private void RefreshUpdateBar(int? percent = null)
        {
            var m = _updateManifest;
            // No manifest hides the bar. UpdLater_Click relies on this path.
            if (m == null) { UpdateBar.Visibility = Visibility.Collapsed; return; }

            UpdTitle.Text = "⬆  " + I18n.T("upd_available", m.Version);
            // While downloading, the bar shows the percent, with 0 when none is given. Otherwise
            // it shows the notes for the current language, with line breaks flattened to spaces.
            UpdNotes.Text = _updating ? I18n.T("upd_downloading", percent ?? 0) : (m.NotesFor(I18n.Lang) ?? "").Replace("\n", " ");
            UpdButtons.Visibility = _updating ? Visibility.Collapsed : Visibility.Visible;
            UpdProgress.Visibility = _updating ? Visibility.Visible : Visibility.Collapsed;
            UpdProgress.Value = percent ?? 0;
            UpdateBar.Visibility = Visibility.Visible;
        }

        private void UpdLater_Click(object sender, RoutedEventArgs e)
        {
            // Dismisses the offer. A later CheckForUpdateAsync can set the manifest again.
            _updateManifest = null;
            RefreshUpdateBar();
        }

        private async void UpdNow_Click(object sender, RoutedEventArgs e)
        {
            var m = _updateManifest;
            // Does nothing without a manifest or while an update is already running.
            if (m == null || _updating) return;
            if (_scanning || _cleaning)
            {
                MessageBox.Show(this, I18n.T("upd_busy"), "Power Eraser", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            _updating = true;
            RefreshUpdateBar(0);
            try
            {
                // Progress<int> is created on the UI thread, so each report runs RefreshUpdateBar
                // there.
                var progress = new Progress<int>(p => RefreshUpdateBar(p));
                // The download cannot be cancelled from this window.
                string file = await AppUpdater.DownloadAsync(m, progress, CancellationToken.None);
                UpdNotes.Text = I18n.T("upd_starting");
                AppUpdater.RunInstaller(file);
                // After starting the installer it waits 600 ms, then shuts the application down.
                await Task.Delay(600);
                Application.Current.Shutdown();
            }
            catch (Exception ex)
            {
                // On any failure the bar returns to button mode, so the user can retry or dismiss
                // it.
                _updating = false;
                RefreshUpdateBar();
                MessageBox.Show(this, I18n.T("upd_failed", ex.Message), "Power Eraser", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Restarts the process elevated through Elevation.
        /// </summary>
        private void ElevateBtn_Click(object sender, RoutedEventArgs e) => Elevation.RestartElevated();

        // --------------------------------------------------------- Hilfen

        private void KofiBtn_Click(object sender, RoutedEventArgs e)
        {
            // Opens a donation page through OpenUrl.
            OpenUrl(this, "https://support.example/donate");
        }

        /// <summary>
        /// Public and static so other windows can open links the same way. The shell picks the
        /// handler, and a failure shows a warning owned by the given window.
        /// </summary>
        public static void OpenUrl(Window owner, string url)
        {
            try { Process.Start(new ProcessStartInfo(url) { UseShellExecute = true }); }
            catch (Exception ex)
            {
                MessageBox.Show(owner, I18n.T("browser_failed", ex.Message), "Power Eraser",
                    MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Exactly one of intro, progress or results is visible. The clean, report and new scan
        /// buttons show only with results.
        /// </summary>
        private void ShowState(ScanState s)
        {
            IntroPanel.Visibility = s == ScanState.Idle ? Visibility.Visible : Visibility.Collapsed;
            ScanPanel.Visibility = s == ScanState.Scanning ? Visibility.Visible : Visibility.Collapsed;
            ResultsGrid.Visibility = s == ScanState.Results ? Visibility.Visible : Visibility.Collapsed;
            CleanBtn.Visibility = s == ScanState.Results ? Visibility.Visible : Visibility.Collapsed;
            ReportBtn.Visibility = s == ScanState.Results ? Visibility.Visible : Visibility.Collapsed;
            NewScanBtn.Visibility = s == ScanState.Results ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
