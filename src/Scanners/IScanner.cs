/*
 * Defines a named scan step whose Run method receives a ScanContext.
 */
namespace QuaviTec.Scanners
{
    public interface IScanner
    {
        string Name { get; }
        void Run(ScanContext ctx);
    }
}
