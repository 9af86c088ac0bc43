/*
 * Runs a feed over HTTP. One store posts to a FeedServer on a local port, and another subscribes
 * from the same URL. Afterwards the two stores' sync records and contacts match. Once the server
 * is stopped, publishing fails.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Example;
using Stubs;
using Xunit;

namespace SimpleSharingExtensions.Tests
{
    public class HttpFeedTests
    {
        [Fact]
        public void FeedPostedToTheServerComesIntoAnotherCopy()
        {
            // Port 0 lets the system pick a free port. The probe is stopped at once so FeedServer
            // can listen there.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string root = "http://127.0.0.1:" + ((IPEndPoint) probe.LocalEndpoint).Port + "/";
            probe.Stop();
            HttpListener server = FeedServer.Start(root);
            try
            {
                string link = root + "contacts.xml";
                ContactStore first = new ContactStore("alice");
                ContactStore second = new ContactStore("bob");
                first.Repository.Add(new Contact("1", "Ann"));
                first.Repository.Add(new Contact("2", "Ben"));
                // Contact 2 is added and removed, so the feed carries a deleted record as well as
                // a live one.
                first.Repository.Remove("2");

                first.Publish(link);
                second.Subscriber(link).IncorporateFeed(link);

                // Compares each record's id, version and deleted flag joined as text, in the order
                // each store returns them. The second must end with only the live contact.
                Assert.Equal(first.Syncs.GetAll().Select(sync => sync.Id + sync.Version + sync.Deleted),
                    second.Syncs.GetAll().Select(sync => sync.Id + sync.Version + sync.Deleted));
                Assert.Equal("Ann", Assert.Single(second.Contacts.GetAll()).Name);
            }
            finally
            {
                server.Stop();
            }
            // After Stop nothing answers on that port, so the post throws WebException.
            Assert.Throws<WebException>(() => new ContactStore("alice").Publish(root + "contacts.xml"));
        }
    }
}
