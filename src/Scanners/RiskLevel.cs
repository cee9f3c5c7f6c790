/*
 * Orders severity from Info to High, so the underlying values run from zero to three.
 */
namespace QuaviTec.Scanners
{
    public enum RiskLevel
    {
        Info,
        Low,
        Medium,
        High
    }
}
