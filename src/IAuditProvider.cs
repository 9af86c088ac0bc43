/*
 * Contract for something that exposes a change's timestamp and author string.
 */
namespace SimpleSharingExtensions
{
    public interface IAuditProvider
    {
        W3CDateTime When { get; }

        string Who { get; }
    }
}
