/*
 * Drives the main window of a malware scanner. It runs a fixed list of scanners on a background
 * thread and checks flagged files against MalwareBazaar by hash. It then applies remediation to
 * the findings the user ticks. A scan fills a shared ScanContext, whose findings are sorted and
 * copied into _findings, the collection bound to FindingsList. Cleaning reads the tick marks from
 * that same collection and removes each entry whose action succeeded, keeping the Remediator
 * results for the report. Actions that need administrator rights check Elevation first and offer a
 * restart instead of running.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using QuaviTec.Remediation;
using QuaviTec.Scanners;
using System.Linq;

namespace QuaviTec
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Exists only while the scanner pass runs; the finally block in StartScan_Click disposes
        /// it and sets it to null, so CancelScan_Click's null-conditional Cancel does nothing
        /// outside that window.
        /// </summary>
        private CancellationTokenSource? _cts;
        /// <summary>
        /// Bound once to FindingsList in the constructor, so the UI follows every Add, Remove and
        /// Clear made on this instance; it must never be replaced with a new collection.
        /// </summary>
        private readonly ObservableCollection<ScanFinding> _findings = new();
        /// <summary>
        /// Results of the most recent cleaning, passed to the report writer; cleared at the start
        /// of each scan so a report never mixes actions from an earlier scan.
        /// </summary>
        private List<Remediator.ActionResult> _lastActions = new();
        /// <summary>
        /// Re-entrancy guard for StartScan_Click, since an async void handler can be clicked again
        /// while its first run is still awaiting.
        /// </summary>
        private bool _scanning;

        public MainWindow()
        {
            InitializeComponent();
            // The ItemsSource must be set after InitializeComponent, because FindingsList does not
            // exist before the XAML is loaded.
            FindingsList.ItemsSource = _findings;
            UpdateAdminBadge();

            // The startup work runs in Loaded rather than in the constructor, so the window is
            // already visible while rules and updates are fetched.
            Loaded += async (s, e) =>
            {
                FooterStatus.Text = "Lade aktuelle Regeln …";
                // Any failure to fetch remote rules is swallowed, and startup continues with
                // whatever Rules.Current already holds.
                try { await RemoteRules.LoadAsync(); } catch { }
                ElneliaWhitelist.Refresh();
                // The footer reports the active rule set version and whether the hash lookup can
                // run, which depends on MalwareBazaarLookup being configured.
                FooterStatus.Text = $"Bereit. Regelsatz: {Rules.Current.Version}" +
                    (MalwareBazaarLookup.IsConfigured
                        ? "  ·  Hash-Lookup aktiv"
                        : "  ·  Hash-Lookup AUS");

                // Background update check — silent unless a newer build is published.
                try
                {
                    // A null manifest means no newer build is offered, and the user is not
                    // prompted; exceptions from the check or the prompt are also swallowed.
                    var manifest = await AppUpdater.CheckForUpdateAsync();
                    if (manifest != null)
                        await Dispatcher.InvokeAsync(async () => await AppUpdater.PromptAndUpdateAsync(manifest, this));
                }
                catch { }
            };
        }

        /// <summary>
        /// Shows the elevation state. When the process is already elevated, the badge uses the
        /// RiskLow brush and the elevate button is hidden. A standard user gets the RiskMedium
        /// brush and a visible elevate button. FindResource throws if either brush key is missing
        /// from the resources.
        /// </summary>
        private void UpdateAdminBadge()
        {
            if (Elevation.IsAdministrator())
            {
                AdminBadge.Text = "ADMIN";
                AdminBadgeBorder.Background = (Brush)FindResource("RiskLow");
                ElevateBtn.Visibility = Visibility.Collapsed;
            }
            else
            {
                AdminBadge.Text = "STANDARD-USER";
                AdminBadgeBorder.Background = (Brush)FindResource("RiskMedium");
                ElevateBtn.Visibility = Visibility.Visible;
            }
        }

        // -------------------------------------------------
        // Title bar
        // -------------------------------------------------

        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Guard for the left button only; a double click toggles between maximized and normal
            // instead of starting a drag.
            if (e.ChangedButton != MouseButton.Left) return;
            if (e.ClickCount == 2)
                WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
            else
            {
                // DragMove throws when the left button is no longer pressed by the time it runs,
                // and that exception is swallowed.
                try { DragMove(); } catch { }
            }
        }

        private void MinimizeButton_Click(object sender, RoutedEventArgs e) => WindowState = WindowState.Minimized;

        private void MaximizeButton_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
            // The maximize icon glyph is set after WindowState changes, so it reflects the new
            // state.
            MaximizeIcon.Text = WindowState == WindowState.Maximized ? "\uE923" : "\uE922";
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e) => Close();

        /// <summary>
        /// Without elevation, this only offers a restart and never opens the dialog. With
        /// elevation, the chosen mode is started synchronously on the UI thread and the outcome
        /// goes to the footer or a warning box.
        /// </summary>
        private void DefenderBtn_Click(object sender, RoutedEventArgs e)
        {
            // Microsoft-Defender offline / full / quick scan options.
            if (!Elevation.IsAdministrator())
            {
                if (System.Windows.MessageBox.Show(this,
                        "Defender-Scans brauchen Administrator-Rechte. Jetzt als Administrator neu starten?",
                        "Power Eraser", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    Elevation.RestartElevated();
                // Returns whichever answer is given, because RestartElevated starts a new process
                // and this instance does nothing further.
                return;
            }

            var dlg = new DefenderScanDialog { Owner = this };
            dlg.ShowDialog();
            // Confirmed stays false when the dialog is dismissed, and nothing is started in that
            // case.
            if (!dlg.Confirmed) return;

            DefenderScan.Result result;
            string label;
            switch (dlg.SelectedMode)
            {
                case DefenderScanDialog.Mode.Quick:
                    label = "Defender Schnell-Scan";
                    result = DefenderScan.RunQuick();
                    break;
                case DefenderScanDialog.Mode.Full:
                    label = "Defender Vollständiger Scan";
                    result = DefenderScan.RunFull();
                    break;
                // The default branch catches Offline and any other mode value, so every selection
                // starts some scan.
                default:
                    label = "Defender Offline-Boot-Scan";
                    result = DefenderScan.RunOffline();
                    break;
            }

            if (result.Success)
            {
                FooterStatus.Text = label + " gestartet — Verlauf in der Defender-Sicherheits-App.";
                // Only the offline mode gets the restart warning, because it queues a scan that
                // runs during a reboot.
                if (dlg.SelectedMode == DefenderScanDialog.Mode.Offline)
                {
                    System.Windows.MessageBox.Show(this,
                        "Offline-Scan eingereiht. Windows wird gleich neu gestartet.\n\nBitte alle Arbeiten speichern.",
                        "Power Eraser", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            else
            {
                System.Windows.MessageBox.Show(this,
                    label + " konnte nicht gestartet werden:\n\n" + result.Message,
                    "Power Eraser", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        // -------------------------------------------------
        // Scan flow
        // -------------------------------------------------

        private async void StartScan_Click(object sender, RoutedEventArgs e)
        {
            // A second click while a scan is running returns at once; _scanning is reset in the
            // finally block below.
            if (_scanning) return;
            _scanning = true;
            // Clearing both collections drops the old results and the old remediation history
            // before new findings arrive.
            _findings.Clear();
            _lastActions.Clear();
            ShowState(ScanState.Scanning);
            _cts = new CancellationTokenSource();

            var ctx = new ScanContext
            {
                Cancel = _cts.Token,
                IsAdmin = Elevation.IsAdministrator()
            };
            // Scanners call Status from a thread-pool thread, so the update is marshalled with
            // BeginInvoke. The count it shows is read from ctx.Findings when the UI thread runs
            // the update.
            ctx.Status = msg => Dispatcher.BeginInvoke(new Action(() =>
            {
                ScanStatusText.Text = msg;
                ScanFoundText.Text = ctx.Findings.Count + " Funde bisher";
            }));

            // Scanners run one after another in this array order, and all of them write into the
            // same ctx.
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

            var sw = Stopwatch.StartNew();
            try
            {
                await System.Threading.Tasks.Task.Run(() =>
                {
                    foreach (var s in scanners)
                    {
                        // Cancellation is checked only between scanners, so a scanner that has
                        // already started finishes its Run unless it watches ctx.Cancel itself.
                        if (_cts.IsCancellationRequested) break;
                        // Each scanner has its own try, so an exception in one still lets every
                        // later scanner run.
                        try { ctx.Report(s.Name + " …"); s.Run(ctx); }
                        catch (System.Exception) { /* scanner-level errors don't abort the full pass */ }
                    }
                });
            }
            finally
            {
                // The finally block resets the guard and disposes the token source even if
                // Task.Run throws. That happens before the hash lookup, which therefore runs after
                // _cts is already null.
                _scanning = false;
                _cts.Dispose();
                _cts = null;
            }

            // ---- Hash lookup against MalwareBazaar ----
            // Findings marked for enrichment are looked up by file path; known hashes
            // turn the finding into a confirmed "Bekannte Malware" hit.
            var enrichCandidates = ctx.Findings
                .Where(f => f.Payload.ContainsKey("enrich_hash") && f.Payload.ContainsKey("path"))
                .ToList();

            // Only findings whose payload holds both "enrich_hash" and "path" are looked up; with
            // none of them, this whole block is skipped.
            if (enrichCandidates.Count > 0)
            {
                if (MalwareBazaarLookup.IsConfigured)
                {
                    ScanStatusText.Text = "Hash-Lookup gegen MalwareBazaar …";
                    ScanFoundText.Text = $"0 / {enrichCandidates.Count}";
                    // ShowState(Scanning) is called again so the progress text set above stays on
                    // the scanning panel during the lookup.
                    ShowState(ScanState.Scanning);  // keep on the scanning screen with progress

                    var paths = enrichCandidates.Select(f => f.Payload["path"]).ToList();
                    // The progress callback comes from the lookup and is dispatched to the UI
                    // thread, where it rewrites the counter as done / total, for example "3 / 12".
                    var results = await MalwareBazaarLookup.LookupBatchAsync(paths,
                        _cts?.Token ?? CancellationToken.None,
                        (done, total) => Dispatcher.BeginInvoke(new Action(() =>
                        {
                            ScanFoundText.Text = $"{done} / {total}";
                        })));

                    // Apply results back onto the findings.
                    var byPath = results
                        .GroupBy(r => r.FilePath, StringComparer.OrdinalIgnoreCase)
                        .ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);
                    // byPath keys results by file path, ignoring case, and keeps the first result
                    // per path, so duplicate paths in the results cannot make ToDictionary throw.
                    // A finding whose path has no result is left unchanged.
                    foreach (var f in enrichCandidates)
                    {
                        var path = f.Payload["path"];
                        if (!byPath.TryGetValue(path, out var r)) continue;
                        // The hash and the status name are stored on every matched finding. The
                        // sort and the summary below compare mb_status against the string "Known".
                        f.Payload["sha256"] = r.Sha256;
                        f.Payload["mb_status"] = r.Status.ToString();
                        if (r.Status == MalwareBazaarLookup.Status.Known)
                        {
                            // The title prefers the family name and falls back to the signature
                            // name when the family is empty; the finding is raised to High risk.
                            f.Title = $"Bekannte Malware: {(string.IsNullOrEmpty(r.Family) ? r.Signature : r.Family)}  →  {Path.GetFileName(path)}";
                            f.Description = $"MalwareBazaar-Treffer: {(string.IsNullOrEmpty(r.Signature) ? "(ohne Signaturname)" : r.Signature)}" +
                                            (string.IsNullOrEmpty(r.Tags) ? "" : $"  ·  Tags: {r.Tags}") +
                                            "\n\nDie Datei ist nachweislich Malware. Sofort entfernen.";
                            f.Risk = RiskLevel.High;
                        }
                        else if (r.Status == MalwareBazaarLookup.Status.Unknown)
                        {
                            // Not in their catalog — keep the heuristic flag and store a short hash.
                            f.Description += "\n\nMalwareBazaar kennt diesen Hash nicht — also kein bestätigter Treffer, aber das Muster (unsigniert + jung + AppData) bleibt verdächtig.";
                            // For an unknown hash, only the first 16 characters of the hash are
                            // kept as a short form. A null hash stores an empty string.
                            f.Payload["sha256_short"] = r.Sha256?.Substring(0, 16) ?? "";
                        }
                        else if (r.Status == MalwareBazaarLookup.Status.Error)
                        {
                            // For an Error result, the message text is taken from r.Family.
                            f.Description += "\n\nHash-Lookup-Fehler: " + r.Family;
                        }
                    }
                }
                else
                {
                    // Without a configured lookup, every candidate gets a note in its description
                    // instead, and its risk and title stay as the scanner set them.
                    foreach (var f in enrichCandidates)
                        f.Description += "\n\n(Hash-Lookup deaktiviert — kein MalwareBazaar-Auth-Key in den Regeln.)";
                }
            }

            // The stopwatch stops only after the hash lookup, so the reported time covers both
            // scanning and enrichment.
            sw.Stop();
            // Findings are ordered by risk from highest to lowest, then by MalwareBazaar-confirmed
            // findings first, then by title ignoring case. For example, two High findings titled
            // "b" (confirmed) and "A" (not confirmed) come out as "b" then "A".
            var findings = ctx.Findings
                .OrderByDescending(f => (int)f.Risk)
                .ThenByDescending(f => f.Payload.ContainsKey("mb_status") && f.Payload["mb_status"] == "Known") // MB-confirmed bubble up
                .ThenBy(f => f.Title, StringComparer.OrdinalIgnoreCase)
                .ToList();
            // Findings are added one by one into the bound collection, so the list fills in the
            // sorted order.
            foreach (var f in findings) _findings.Add(f);

            var high = findings.Count(f => f.Risk == RiskLevel.High);
            var med = findings.Count(f => f.Risk == RiskLevel.Medium);
            var mbKnown = findings.Count(f => f.Payload.ContainsKey("mb_status") && f.Payload["mb_status"] == "Known");
            ResultsHeader.Text = $"{findings.Count} Funde";
            // The "gering" count includes every finding whose risk is Low or below.
            ResultsSummary.Text = $"{high} hoch · {med} mittel · {findings.Count(f => f.Risk <= RiskLevel.Low)} gering" +
                                  (mbKnown > 0 ? $"  ·  {mbKnown} bestätigte Malware" : "") +
                                  $"  ·  {sw.Elapsed.TotalSeconds:0.0} s";
            FooterStatus.Text = $"Scan abgeschlossen — {findings.Count} Funde in {sw.Elapsed.TotalSeconds:0.0} Sekunden.";
            ShowState(ScanState.Results);
        }

        private void CancelScan_Click(object sender, RoutedEventArgs e)
        {
            // The footer says the scan was cancelled even if no scan is running.
            _cts?.Cancel();
            FooterStatus.Text = "Scan abgebrochen.";
        }

        private void FindingRow_Click(object sender, MouseButtonEventArgs e)
        {
            // A click that began on a row's checkbox only toggles the selection and does not open
            // the detail view.
            if (e.OriginalSource is System.Windows.Controls.CheckBox) return; // don't double-open
            // The row's Tag must hold the ScanFinding; anything else is ignored.
            if (sender is FrameworkElement fe && fe.Tag is ScanFinding f)
                ShowDetail(f);
        }

        private void ShowDetail(ScanFinding f)
        {
            DetailTitle.Text = f.Title;
            DetailDescription.Text = f.Description;
            // Empty location and evidence values are replaced with placeholder text.
            DetailLocation.Text = string.IsNullOrEmpty(f.Location) ? "(keine Angabe)" : f.Location;
            DetailEvidence.Text = string.IsNullOrEmpty(f.Evidence) ? "(keine)" : f.Evidence;
        }

        private void DeselectAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (var f in _findings) f.IsSelected = false;
            // Items.Refresh regenerates the list's view so the changed IsSelected flags show in
            // the checkboxes.
            FindingsList.Items.Refresh();
        }

        private void SelectHigh_Click(object sender, RoutedEventArgs e)
        {
            // Assigns every item, not just High ones, so any selection that was not High is
            // cleared.
            foreach (var f in _findings) f.IsSelected = (f.Risk == RiskLevel.High);
            FindingsList.Items.Refresh();
        }

        // -------------------------------------------------
        // Remediation
        // -------------------------------------------------

        private async void Clean_Click(object sender, RoutedEventArgs e)
        {
            // Snapshot of the ticked findings, taken before anything is removed from _findings
            // during cleanup.
            var picked = _findings.Where(f => f.IsSelected).ToList();
            if (picked.Count == 0)
            {
                System.Windows.MessageBox.Show(this, "Keine Einträge ausgewählt.", "Power Eraser",
                    MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            // If even one picked finding needs admin rights and the process is not elevated,
            // nothing is cleaned. The user can only restart, which discards the scan results.
            if (picked.Any(f => f.RequiresAdmin) && !Elevation.IsAdministrator())
            {
                var result = System.Windows.MessageBox.Show(this,
                    $"{picked.Count(f => f.RequiresAdmin)} der {picked.Count} ausgewählten Aktionen brauchen Admin-Rechte. " +
                    "Jetzt als Administrator neu starten? Der Scan muss danach erneut ausgeführt werden.",
                    "Admin-Rechte erforderlich", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes) Elevation.RestartElevated();
                return;
            }

            var confirm = System.Windows.MessageBox.Show(this,
                $"{picked.Count} Einträge werden bereinigt:\n" +
                " · Browser-Daten: Push-Abos blockiert, Extensions in Quarantäne\n" +
                " · Autostart-Einträge: aus Registry/Ordner entfernt (in Quarantäne)\n" +
                " · Verdächtige EXEs: nach %LOCALAPPDATA%\\QuaviTec\\Quarantine verschoben\n" +
                " · Dienste/Tasks/Hosts: gestoppt/deaktiviert/zurückgesetzt\n\n" +
                "Vorher wird ein System-Wiederherstellungspunkt versucht. Fortfahren?",
                "Bereinigung bestätigen", MessageBoxButton.YesNo, MessageBoxImage.Warning);
            // Any answer other than Yes cancels before any change is made.
            if (confirm != MessageBoxResult.Yes) return;

            FooterStatus.Text = "Bereinigung läuft …";
            // Both buttons are disabled during the background run, so neither a second cleaning
            // nor a new scan can start while Remediator is working.
            CleanBtn.IsEnabled = false;
            NewScanBtn.IsEnabled = false;

            var rem = new Remediator();
            await System.Threading.Tasks.Task.Run(() =>
            {
                // A restore point is attempted only when elevated, and its outcome is logged
                // through Quarantine.WriteNote before any finding is handled.
                if (Elevation.IsAdministrator())
                {
                    var rp = RestorePoint.Create("Vor QuaviTec");
                    Quarantine.WriteNote(rp.Success
                        ? $"RestorePoint angelegt"
                        : $"RestorePoint NICHT angelegt: {rp.Message}");
                }
                // Findings are remediated one at a time in the picked order, and each outcome
                // collects in rem.Results.
                foreach (var f in picked)
                    rem.Apply(f);
            });

            // The results are kept so SaveReport_Click can include them.
            _lastActions = rem.Results;
            var ok = rem.Results.Count(r => r.Success);
            var bad = rem.Results.Count(r => !r.Success);
            // Only findings whose action succeeded are removed, matched through r.Finding; failed
            // ones stay listed and stay selected.
            foreach (var r in rem.Results.Where(x => x.Success))
                _findings.Remove(r.Finding);

            // The quarantine session is shown only when Quarantine.CurrentSession is not empty.
            FooterStatus.Text = $"Bereinigt: {ok}  ·  fehlgeschlagen: {bad}" +
                (string.IsNullOrEmpty(Quarantine.CurrentSession) ? "" : $"  ·  Quarantäne: {Quarantine.CurrentSession}");

            ResultsHeader.Text = $"{_findings.Count} Funde übrig";
            CleanBtn.IsEnabled = true;
            NewScanBtn.IsEnabled = true;

            // Failures are summarized in one warning; the details are available through the saved
            // report.
            if (bad > 0)
            {
                var summary = "Einige Aktionen sind fehlgeschlagen. Klicken Sie auf 'Bericht speichern', um die Details zu sehen.";
                System.Windows.MessageBox.Show(this, summary, "Power Eraser",
                    MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void SaveReport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The report contains the findings still listed plus the last cleaning's results.
                // Any exception from writing or opening it is shown in the warning below.
                var path = ReportWriter.SaveReport(_findings.ToList(), _lastActions);
                var open = System.Windows.MessageBox.Show(this,
                    $"Bericht gespeichert:\n\n{path}\n\nJetzt im Browser öffnen?",
                    "Power Eraser", MessageBoxButton.YesNo, MessageBoxImage.Information);
                // UseShellExecute opens the saved file with its associated program rather than
                // running it as a process.
                if (open == MessageBoxResult.Yes)
                    Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
            }
            catch (System.Exception ex)
            {
                System.Windows.MessageBox.Show(this, "Bericht konnte nicht gespeichert werden:\n\n" + ex.Message,
                    "Power Eraser", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        // -------------------------------------------------
        // Update + elevation
        // -------------------------------------------------

        private async void UpdateBtn_Click(object sender, RoutedEventArgs e)
        {
            // The button stays disabled while the manifest is fetched and the prompt runs; the
            // finally block re-enables it on every path, including the early returns.
            UpdateBtn.IsEnabled = false;
            try
            {
                // ConfigureAwait(true) resumes on the UI thread, which the message boxes and
                // UpdateBtn below require.
                var m = await AppUpdater.FetchManifestAsync().ConfigureAwait(true);
                // A missing manifest and a manifest without a version are both reported as
                // unreachable.
                if (m == null || string.IsNullOrEmpty(m.Version))
                {
                    System.Windows.MessageBox.Show(this, "Kein Manifest erreichbar.", "Power Eraser – Update",
                        MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }
                // An update is offered only when the manifest version is newer than the running
                // version.
                if (!AppUpdater.IsNewer(m.Version, AppUpdater.CurrentVersion()))
                {
                    System.Windows.MessageBox.Show(this,
                        "Sie nutzen bereits die aktuellste Version (" + AppUpdater.CurrentVersion() + ").",
                        "Power Eraser – Update", MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }
                await AppUpdater.PromptAndUpdateAsync(m, this);
            }
            finally { UpdateBtn.IsEnabled = true; }
        }

        /// <summary>
        /// Restarts elevated directly, with no confirmation; any unsaved scan results are not
        /// carried over.
        /// </summary>
        private void ElevateBtn_Click(object sender, RoutedEventArgs e) => Elevation.RestartElevated();

        /// <summary>
        /// Opens the donation page in the default browser, and shows a warning if it cannot be
        /// launched.
        /// </summary>
        private void KofiBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://donate.example/powereraser")
                {
                    UseShellExecute = true
                });
            }
            catch (System.Exception ex)
            {
                System.Windows.MessageBox.Show(this, "Konnte den Browser nicht öffnen:\n" + ex.Message,
                    "Spenden", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
            }
        }

        // -------------------------------------------------
        // State
        // -------------------------------------------------

        private enum ScanState { Idle, Scanning, Results }

        /// <summary>
        /// Exactly one of the intro, scanning and results panels is visible for a given state. The
        /// clean, report and new-scan buttons appear only in the Results state.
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
