/*
 * Runs a four-step demonstration of two contact stores kept in step through one link. The first
 * store records adds, a rename and a delete, then publishes a complete feed, which the second
 * incorporates. Both then rename contact 1 on their own, and the second publishes. The first
 * incorporates that feed, and the default subscriber keeps the version that lost as a conflict.
 * After each step both stores are printed from their sync records, so deleted contacts still show.
 */
using System;
using System.Collections.Generic;
using SimpleSharingExtensions;

namespace Example
{
    /// <summary>
    /// Two copies of a contact store kept in step through one feed link:
    /// dotnet run --project example -- &lt;feed file or http:// link&gt;
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Exactly one argument, the link, is required. Otherwise usage is printed and nothing
            // runs.
            if (args.Length != 1)
            {
                Console.WriteLine("usage: dotnet run --project example -- <feed file or http:// link>");
                return;
            }
            string link = args[0];
            ContactStore first = new ContactStore("alice");
            ContactStore second = new ContactStore("bob");

            first.Repository.Add(new Contact("1", "Ann"));
            first.Repository.Add(new Contact("2", "Ben"));
            first.Repository.Add(new Contact("3", "Cid"));
            // Saving an existing id is an update, so contact 2's version moves from 1 to 2.
            first.Repository.Save(new Contact("2", "Benjamin"));
            // The removal leaves a sync record marked deleted, so the published feed still carries
            // contact 3.
            first.Repository.Remove("3");
            first.Publish(link);
            Print("The first adds, changes and deletes contacts and publishes", first, second);

            second.Subscriber(link).IncorporateFeed(link);
            Print("The second incorporates the first's feed", first, second);

            first.Repository.Save(new Contact("1", "Ann Smith"));
            second.Repository.Save(new Contact("1", "Ann Jones"));
            second.Publish(link);
            Print("Both change contact 1; the second publishes", first, second);

            first.Subscriber(link).IncorporateFeed(link);
            Print("The first incorporates the second's feed and keeps the conflict", first, second);
        }

        private static void Print(string step, ContactStore first, ContactStore second)
        {
            Console.WriteLine(step);
            Print("first", first);
            Print("second", second);
            Console.WriteLine();
        }

        private static void Print(string name, ContactStore store)
        {
            Console.WriteLine("  " + name + ":");
            // Rows come from the sync records, not the contacts, so a deleted contact prints with
            // "-" as its name.
            List<SxSync> syncs = store.Syncs.GetAll();
            // Ordinal sort by id makes the output independent of dictionary order.
            syncs.Sort((a, b) => string.CompareOrdinal(a.Id, b.Id));
            foreach (SxSync sync in syncs)
            {
                Contact contact = store.Contacts.GetByKey(sync.Id);
                Console.WriteLine("    id {0}, name {1}, version {2}, deleted {3}, conflicts {4}",
                    sync.Id, contact == null ? "-" : contact.Name, sync.Version, sync.Deleted, sync.Conflicts.Count);
            }
        }
    }
}
