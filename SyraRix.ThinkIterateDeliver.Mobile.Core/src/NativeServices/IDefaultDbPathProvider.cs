/*
 * Supplies the platform's default database path as a read-only property.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices
{
    public interface IDefaultDbPathProvider
    {
        string DefaultDbPath { get; }
    }
}
