/*
 * Contract for anything that carries SSE sync metadata through a Sync property.
 */
namespace SimpleSharingExtensions
{
    public interface ISync
    {
        SxSync Sync { get; }
    }
}
