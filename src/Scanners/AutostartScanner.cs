/*
 * Collects logon autostart entries from the Run and RunOnce registry keys and the two Startup
 * folders, and adds a ScanFinding to the shared ScanContext for each one the whitelist does not
 * accept. Each entry is reduced to a target path, which is the program part of a Run command line
 * or a shortcut's target. ClassifyTarget rates that path by folder and, for suspicious folders, by
 * Authenticode signature. A finding starts out selected exactly when it is rated High. A key or
 * folder that throws keeps the findings added before the error.
 */
using System;
using System.IO;
using Microsoft.Win32;
namespace QuaviTec.Scanners
{
    public sealed class AutostartScanner : IScanner
    {
        public string Name { get { return I18n.T("sc_autostart"); } }

        /// <summary>
        /// Cancellation is checked per value and per file inside the helpers, so after a cancel
        /// each remaining helper stops at its first item instead of Run returning.
        /// </summary>
        public void Run(ScanContext ctx)
        {
            ctx.Report(I18n.T("rep_autostart_reg"));
            // HKLM Run is read in both the 64-bit and the 32-bit registry view, which are separate
            // keys on 64-bit Windows; HKLM RunOnce is read only in the 64-bit view. Any label
            // starting with HKLM marks the finding as needing admin rights.
            ScanRunKey(ctx, RegistryHive.CurrentUser,  RegistryView.Default,  @"Software\Microsoft\Windows\CurrentVersion\Run",    "HKCU\\Run");
            ScanRunKey(ctx, RegistryHive.CurrentUser,  RegistryView.Default,  @"Software\Microsoft\Windows\CurrentVersion\RunOnce", "HKCU\\RunOnce");
            ScanRunKey(ctx, RegistryHive.LocalMachine, RegistryView.Registry64, @"Software\Microsoft\Windows\CurrentVersion\Run",  "HKLM\\Run");
            ScanRunKey(ctx, RegistryHive.LocalMachine, RegistryView.Registry64, @"Software\Microsoft\Windows\CurrentVersion\RunOnce","HKLM\\RunOnce");
            ScanRunKey(ctx, RegistryHive.LocalMachine, RegistryView.Registry32, @"Software\Microsoft\Windows\CurrentVersion\Run",  "HKLM\\WOW64\\Run");

            ctx.Report(I18n.T("rep_startup"));
            string userStartup = Environment.GetFolderPath(Environment.SpecialFolder.Startup);
            string allUsersStartup = Environment.GetFolderPath(Environment.SpecialFolder.CommonStartup);
            ScanStartupFolder(ctx, userStartup, "User-Startup");
            ScanStartupFolder(ctx, allUsersStartup, "All-Users-Startup");
        }

        /// <summary>
        /// Opens the key and turns each non-empty string value into a finding. The full command
        /// line is the evidence, and the hive, view, subkey and value name go into Payload.
        /// Non-string values, such as binary or DWORD data, become null through the as cast and are
        /// skipped.
        /// </summary>
        void ScanRunKey(ScanContext ctx, RegistryHive hive, RegistryView view, string subkey, string label)
        {
            try
            {
                using (var baseKey = RegistryKey.OpenBaseKey(hive, view))
                using (var runKey = baseKey.OpenSubKey(subkey))
                {
                    if (runKey == null) return;
                    string[] names = runKey.GetValueNames();
                    foreach (string n in names)
                    {
                        if (ctx.Cancel.IsCancellationRequested) return;
                        object raw = runKey.GetValue(n);
                        string cmd = raw as string;
                        if (string.IsNullOrEmpty(cmd)) continue;
                        /* strip quotes and extract the executable path */
                        string exe = ExtractExePath(cmd);
                        // Executables that ElneliaWhitelist accepts produce no finding.
                        if (ElneliaWhitelist.IsWhitelisted(exe)) continue;
                        RiskLevel risk = ClassifyTarget(exe);
                        var f = new ScanFinding
                        {
                            Kind = FindingKind.AutostartRegistry,
                            Risk = risk,
                            Title = label + ": " + n,
                            Description = Describe(exe, risk, "f_autostart_risky", "f_autostart_normal"),
                            Location = label + " → " + n,
                            Evidence = cmd,
                            RequiresAdmin = label.StartsWith("HKLM"),
                        };
                        f.Payload["hive"] = hive.ToString();
                        f.Payload["view"] = view.ToString();
                        f.Payload["subkey"] = subkey;
                        f.Payload["value"] = n;
                        f.IsSelected = (risk == RiskLevel.High);
                        ctx.Add(f);
                    }
                }
            }
            catch { }
        }

        void ScanStartupFolder(ScanContext ctx, string folder, string label)
        {
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder)) return;
            try
            {
                foreach (string file in Directory.EnumerateFiles(folder))
                {
                    if (ctx.Cancel.IsCancellationRequested) return;
                    string ext = Path.GetExtension(file).ToLowerInvariant();
                    string baseName = Path.GetFileName(file).ToLowerInvariant();
                    if (baseName == "desktop.ini" || baseName == "thumbs.db") continue;
                    string target = file;
                    // A shortcut is judged by its target; when resolution fails, the .lnk file
                    // itself is classified.
                    if (ext == ".lnk") target = ResolveShortcut(file) ?? file;
                    if (ElneliaWhitelist.IsWhitelisted(target) || ElneliaWhitelist.IsWhitelisted(file)) continue;
                    // A file lying in a Startup folder under AppData\Roaming contains
                    // \appdata\roaming\ in its path, so it rates High unless it is signed.
                    RiskLevel risk = ClassifyTarget(target);
                    // Scripts are raised to at least Medium, which relies on RiskLevel ordering
                    // Low below Medium below High. The extension tested is the folder file's own,
                    // so a .lnk pointing at a script is not raised.
                    if (ext == ".bat" || ext == ".cmd" || ext == ".vbs" || ext == ".js" || ext == ".ps1")
                        risk = (risk < RiskLevel.Medium) ? RiskLevel.Medium : risk;
                    var f = new ScanFinding
                    {
                        Kind = FindingKind.AutostartFolder,
                        Risk = risk,
                        Title = label + ": " + Path.GetFileName(file),
                        Description = Describe(target, risk, "f_startup_risky", "f_startup_normal"),
                        Location = file,
                        Evidence = target,
                        RequiresAdmin = label == "All-Users-Startup",
                    };
                    f.Payload["link"] = file;
                    f.Payload["target"] = target;
                    f.IsSelected = risk == RiskLevel.High;
                    ctx.Add(f);
                }
            }
            catch { }
        }

        /// <summary>
        /// A quoted start yields the text between the first two quotes, so "C:\Program
        /// Files\A\a.exe" /min gives C:\Program Files\A\a.exe. Without a closing quote the unquoted
        /// rule applies. Null or whitespace input comes back unchanged.
        /// </summary>
        static string ExtractExePath(string raw)
        {
            if (string.IsNullOrWhiteSpace(raw)) return raw;
            string s = raw.Trim();
            if (s[0] == '"')
            {
                int close = s.IndexOf('"', 1);
                if (close > 0) return s.Substring(1, close - 1);
            }
            int sp = UnquotedPathEnd(s);
            return sp > 0 ? s.Substring(0, sp) : s;
        }

        /// <summary>
        /// Where the program path of an unquoted command line ends: just after ".exe", so a path
        /// with spaces stays whole, else at the first space, or -1 when there is neither.
        /// </summary>
        static public int UnquotedPathEnd(string s)
        {
            // The appended space lets a trailing .exe match. For C:\a b\x.exe /s the match is at
            // 8, so 12 is returned and the path is C:\a b\x.exe. With neither .exe nor a space, -1
            // makes the caller keep the whole string.
            int exe = (s + " ").IndexOf(".exe ", StringComparison.OrdinalIgnoreCase);
            return exe > 0 ? exe + 4 : s.IndexOf(' ');
        }

        static public RiskLevel ClassifyTarget(string path)
        {
            RiskLevel baseRisk = ClassifyPath(path);
            if (baseRisk < RiskLevel.High) return baseRisk;
            if (string.IsNullOrEmpty(path)) return baseRisk;
            /* A program living in a suspicious folder can still be perfectly legitimate
               (updaters between versions, per-user app installers like Discord, Spotify,
               Riot Client, etc.). If it carries a valid Authenticode signature we let the
               user decide instead of recommending deletion. */
            if (!Signature.IsTrusted(path)) return baseRisk;
            string p = path.ToLowerInvariant();
            if (!(p.Contains(@"\temp\") || p.Contains(@"\downloads\") || p.Contains(@"\public\")))
                return RiskLevel.Low;
            return RiskLevel.Medium;
        }

        /// <summary>
        /// A non-High risk on a signed path whose folder rating is High is a case ClassifyTarget
        /// lowered because of the signature. For that case the text names the signer, or ? when no
        /// name can be read.
        /// </summary>
        static public string Describe(string path, RiskLevel risk, string riskyKey, string normalKey)
        {
            if (risk == RiskLevel.High)
                return I18n.T(riskyKey);
            if (!string.IsNullOrEmpty(path) && ClassifyPath(path) == RiskLevel.High && Signature.IsTrusted(path))
            {
                string who = Signature.SignerName(path);
                return I18n.T("f_signed_ok", string.IsNullOrEmpty(who) ? "?" : who);
            }
            return I18n.T(normalKey);
        }

        /// <summary>
        /// Case is ignored. The known-good prefixes are tested first, so C:\Windows\Temp\x.exe is
        /// Low despite containing \temp\; these prefixes cover drive C only. A path in neither
        /// group, such as D:\tools\a.exe, is Medium, and null or empty is Low.
        /// </summary>
        static public RiskLevel ClassifyPath(string path)
        {
            if (string.IsNullOrEmpty(path)) return RiskLevel.Low;
            string p = path.ToLowerInvariant();
            /* Known-good locations */
            if (p.StartsWith(@"c:\program files", StringComparison.OrdinalIgnoreCase)) return RiskLevel.Low;
            if (p.StartsWith(@"c:\windows\", StringComparison.OrdinalIgnoreCase)) return RiskLevel.Low;
            if (p.StartsWith(@"c:\windowsapps", StringComparison.OrdinalIgnoreCase)) return RiskLevel.Low;
            /* Suspicious areas */
            string[] bad = new[] { @"\temp\", @"\appdata\local\temp\", @"\appdata\roaming\", @"\appdata\local\", @"\downloads\", @"\public\" };
            // The entries overlap, since \appdata\local\ also covers \appdata\local\temp\, but
            // every hit returns High, so their order does not change the result.
            foreach (string b in bad)
                if (p.Contains(b)) return RiskLevel.High;
            return RiskLevel.Medium;
        }

        /// <summary>
        /// Reads the target through the late-bound WScript.Shell COM object. It returns null when
        /// that ProgID is not registered or any step throws, and callers then keep the .lnk path.
        /// </summary>
        static public string ResolveShortcut(string lnkPath)
        {
            try
            {
                Type shellType = Type.GetTypeFromProgID("WScript.Shell");
                if (shellType == null) return null;
                dynamic shell = Activator.CreateInstance(shellType);
                dynamic sc = shell.CreateShortcut(lnkPath);
                return (string)sc.TargetPath;
            }
            catch { return null; }
        }
    }
}
