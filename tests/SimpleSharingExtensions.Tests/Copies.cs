using Example;

namespace SimpleSharingExtensions.Tests
{
    /// <summary>
    /// Two copies of the example's contact store that already share contact 1 through a feed file.
    /// </summary>
    public class Copies
    {
        public readonly ContactStore First = new ContactStore("alice");
        public readonly ContactStore Second = new ContactStore("bob");
        public readonly string Path = System.IO.Path.GetTempFileName();

        public Copies()
        {
            First.Repository.Add(new Contact("1", "Ann"));
            First.Publish(Path);
            Second.Subscriber(Path).IncorporateFeed(Path);
        }
    }
}
