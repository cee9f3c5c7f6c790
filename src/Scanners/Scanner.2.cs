/*
 * Defines the types all scanners share: the finding categories, the IScanner contract with a
 * display name and a Run that reports into a ScanContext, and the risk scale.
 */
namespace QuaviTec.Scanners
{
    public enum FindingKind
    {
        BrowserPushSubscription,
        BrowserExtension,
        BrowserHijack,
        AutostartRegistry,
        AutostartFolder,
        SuspiciousService,
        SuspiciousScheduledTask,
        RemoteAccessTool,
        HostsEntry,
        ProxySetting,
        DnsOverride,
        InstalledPup,
        SuspiciousExe,
        DefenderDisabled,
        DefenderExclusion,
    }

    /// <summary>Ein Scanner, der seine Ergebnisse an den Scan-Kontext meldet.</summary>
    public interface IScanner
    {
        string Name { get; }   // z. B. "Browser", "Autostart"
        void Run(ScanContext ctx);
    }

    public enum RiskLevel
    {
        /// <summary>
        /// Declaration order gives Info &lt; Low &lt; Medium &lt; High, which comparisons such as
        /// risk &lt; RiskLevel.High rely on.
        /// </summary>
        Info,
        Low,
        Medium,
        High,
    }
}
