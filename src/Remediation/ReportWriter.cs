/*
 * Renders the findings and, if any exist, the remediation results as one self-contained HTML page
 * with inline styles, then saves it under the user's documents. The page has a header with
 * creation time, machine and user, followed by a findings table or a no-findings note. After that
 * comes an actions table with the quarantine session path when one is set, and finally a system
 * section. Titles, locations, evidence, messages and system values pass through Esc, so text taken
 * from files, registry or the machine is HTML-encoded before it reaches the markup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Web;
using QuaviTec.Scanners;

namespace QuaviTec.Remediation
{
    public static class ReportWriter
    {
        /// <summary>
        /// Writes the report into a QuaviTec folder under the user's documents and returns its full
        /// path. Findings must not be null, but actions may be. Two reports within the same second
        /// share a file name, and the later one overwrites the earlier.
        /// </summary>
        public static string SaveReport(IList<ScanFinding> findings, IList<Remediator.ActionResult> actions)
        {
            // Environment.SpecialFolder.Personal maps to the user's Documents folder.
            // CreateDirectory does nothing when the folder already exists.
            string dir = System.IO.Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.Personal), "QuaviTec");
            Directory.CreateDirectory(dir);
            // The time format uses dashes instead of colons, because Windows doesn't allow colons
            // in file names.
            string file = System.IO.Path.Combine(dir,
                I18n.T("rep_file") + "_" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".html");

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<!doctype html><html lang='" + I18n.Lang + "'><head><meta charset='utf-8'>");
            sb.AppendLine("<title>" + Esc(I18n.T("rep_title")) + "</title>");
            sb.AppendLine("<style>");
            sb.AppendLine("body{font-family:-apple-system,Segoe UI,sans-serif;background:#0e1116;color:#f0f6fc;padding:24px;line-height:1.5}");
            sb.AppendLine("h1{margin:0 0 4px;font-size:22px}h2{margin:32px 0 12px;font-size:16px;color:#8b949e;text-transform:uppercase;letter-spacing:1px;border-bottom:1px solid #2d333b;padding-bottom:6px}");
            sb.AppendLine("table{border-collapse:collapse;width:100%;margin-top:8px}");
            sb.AppendLine("th,td{text-align:left;padding:8px 10px;border-bottom:1px solid #2d333b;vertical-align:top;font-size:13px}");
            sb.AppendLine("th{color:#8b949e;font-weight:600;font-size:11px;text-transform:uppercase;letter-spacing:0.6px}");
            // These class names match the text of f.Risk that each row appends to "risk-". A risk
            // value whose text isn't High, Medium, Low or Info gets no color.
            sb.AppendLine(".risk-High{color:#f85149;font-weight:700}");
            sb.AppendLine(".risk-Medium{color:#d29922;font-weight:700}");
            sb.AppendLine(".risk-Low{color:#3fb950;font-weight:700}");
            sb.AppendLine(".risk-Info{color:#58a6ff;font-weight:700}");
            sb.AppendLine(".ok{color:#3fb950}.fail{color:#f85149}");
            sb.AppendLine(".meta{color:#8b949e;font-size:12px}");
            sb.AppendLine("code{background:#161b22;padding:2px 6px;border-radius:4px;font-size:12px}");
            sb.AppendLine("</style></head><body>");
            sb.AppendLine("<h1>" + Esc(I18n.T("rep_title")) + "</h1>");
            sb.AppendLine("<div class='meta'>" + Esc(I18n.T("rep_created", DateTime.Now.ToString("yyyy-MM-dd HH:mm"), Environment.MachineName, Environment.UserName)) + "</div>");

            // The heading count covers all findings passed in, not only those acted on.
            sb.AppendLine("<h2>" + Esc(I18n.T("rep_findings", findings.Count)) + "</h2>");
            if (findings.Count == 0)
                sb.AppendLine("<p>" + Esc(I18n.T("rep_none")) + "</p>");
            else
            {
                sb.AppendLine("<table><tr><th>" + Esc(I18n.T("th_risk")) + "</th><th>" + Esc(I18n.T("th_what")) + "</th><th>" + Esc(I18n.T("th_where")) + "</th><th>" + Esc(I18n.T("th_desc")) + "</th></tr>");
                foreach (ScanFinding f in findings)
                {
                    // Evidence appears under the location only when non-empty, shortened by Trim
                    // to 200 characters.
                    sb.AppendLine("<tr><td class='risk-" + f.Risk + "'>" + Esc(f.RiskLabel) + "</td>" +
                        "<td>" + Esc(f.Title) + "</td>" +
                        "<td><code>" + Esc(f.Location) + "</code>" + (string.IsNullOrEmpty(f.Evidence) ? "" : "<br><span class='meta'>" + Esc(Trim(f.Evidence, 200)) + "</span>") + "</td>" +
                        "<td>" + Esc(f.Description) + "</td></tr>");
                }
                sb.AppendLine("</table>");
            }

            // The actions table, and with it the quarantine note, appears only when actions is
            // non-null and has entries.
            if (actions != null && actions.Count > 0)
            {
                sb.AppendLine("<h2>" + Esc(I18n.T("rep_actions", actions.Count)) + "</h2>");
                sb.AppendLine("<table><tr><th>" + Esc(I18n.T("th_status")) + "</th><th>" + Esc(I18n.T("th_what")) + "</th><th>" + Esc(I18n.T("th_result")) + "</th></tr>");
                foreach (Remediator.ActionResult a in actions)
                    sb.AppendLine("<tr><td class='" + (a.Success ? "ok" : "fail") + "'>" + Esc(a.Success ? I18n.T("rep_ok") : I18n.T("rep_fail")) + "</td>" +
                        "<td>" + Esc(a.Finding.Title) + "</td><td>" + Esc(a.Message) + "</td></tr>");
                sb.AppendLine("</table>");
                // CurrentSession is read when the report is written, so the path shown is whatever
                // session is current at that moment.
                if (!string.IsNullOrEmpty(Quarantine.CurrentSession))
                    sb.AppendLine("<p class='meta'>" + Esc(I18n.T("rep_quarantine")) + " <code>" + Esc(Quarantine.CurrentSession) + "</code></p>");
            }

            sb.AppendLine("<h2>" + Esc(I18n.T("rep_system")) + "</h2>");
            sb.AppendLine("<p class='meta'>");
            sb.AppendLine(Esc(I18n.T("rep_winver")) + ": " + Esc(Environment.OSVersion.VersionString) + "<br>");
            sb.AppendLine(Esc(I18n.T("rep_computer")) + ": " + Esc(Environment.MachineName) + "<br>");
            sb.AppendLine(Esc(I18n.T("rep_user")) + ": " + Esc(Environment.UserName) + "<br>");
            // The version comes from the executing assembly's metadata.
            sb.AppendLine(Esc(I18n.T("rep_version")) + ": " + Esc(Assembly.GetExecutingAssembly().GetName().Version.ToString()) + "<br>");
            sb.AppendLine("</p>");
            sb.AppendLine("<p class='meta'>IT-Service Muster · Musterstadt · service.example</p>");
            sb.AppendLine("</body></html>");

            // Written as UTF-8 without a byte order mark, matching the utf-8 charset declared in
            // the head.
            File.WriteAllText(file, sb.ToString(), new UTF8Encoding(false));
            return file;
        }

        /// <summary>
        /// Null and empty become "", and everything else is HTML-encoded; for example, &lt;b&gt;
        /// becomes &amp;lt;b&amp;gt;.
        /// </summary>
        private static string Esc(string s) { return string.IsNullOrEmpty(s) ? "" : HttpUtility.HtmlEncode(s); }
        /// <summary>
        /// A 250-character string keeps its first 200 characters followed by " …". Strings of 200
        /// characters or fewer are returned unchanged, and null becomes "".
        /// </summary>
        private static string Trim(string s, int n) { return s == null ? "" : (s.Length <= n ? s : s.Substring(0, n) + " …"); }
    }
}
