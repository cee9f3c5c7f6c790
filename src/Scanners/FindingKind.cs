/*
 * Lists the kinds of finding a scan can report, covering browser state, autostart locations,
 * services, tasks, network settings, installed programs and Defender settings.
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
}
