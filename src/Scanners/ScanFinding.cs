using System.Collections.Generic;
namespace QuaviTec.Scanners
{
    /// <summary>
    /// One thing a scanner found. Payload carries what the matching Remediator handler needs, such
    /// as a path or a registry value name. IsSelected is bound two-way by the findings list; the
    /// window refreshes the list itself after changing it, so there is no change notification.
    /// </summary>
    public sealed class ScanFinding
    {
        public FindingKind Kind { get; set; }
        public RiskLevel Risk { get; set; }
        public string Title { get; set; } = "";
        public string Description { get; set; } = "";
        public string Location { get; set; } = "";
        public string Evidence { get; set; } = "";
        public bool RequiresAdmin { get; set; }
        public bool IsSelected { get; set; }
        public Dictionary<string, string> Payload { get; } = new Dictionary<string, string>();

        /// <summary>
        /// The risk in the active language, read from the keys risk_high, risk_medium, risk_low
        /// and risk_info.
        /// </summary>
        public string RiskLabel { get { return I18n.T("risk_" + Risk.ToString().ToLowerInvariant()); } }
    }
}
