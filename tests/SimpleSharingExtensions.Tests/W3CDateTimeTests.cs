/*
 * Checks that W3CDateTime text parsing and formatting survive a round trip, and that equality,
 * hashing and ordering follow the UTC instant rather than the written offset.
 */
using SimpleSharingExtensions;
using Xunit;

namespace SimpleSharingExtensions.Tests
{
    public class W3CDateTimeTests
    {
        [Fact]
        public void TextRoundTripKeepsFractionsAndTheExtremes()
        {
            W3CDateTime withFraction = W3CDateTime.Parse("2026-12-14T12:32:43.1234567+01:00");
            // The +01:00 offset is subtracted, so 12:32 local prints as 11:32Z, with all seven
            // fraction digits kept.
            Assert.Equal("2026-12-14T11:32:43.1234567Z", withFraction.ToString());
            // A zero fraction is left out of the text.
            Assert.Equal("2026-12-14T11:32:43Z", W3CDateTime.Parse("2026-12-14T11:32:43Z").ToString());
            foreach (W3CDateTime value in new[] { withFraction, W3CDateTime.Now, W3CDateTime.MinValue, W3CDateTime.MaxValue })
            {
                // The value's own text is the failure message.
                Assert.True(W3CDateTime.Parse(value.ToString()) == value, value.ToString());
            }
        }

        [Fact]
        public void ValuesCompareByInstantAcrossOffsets()
        {
            W3CDateTime utc = W3CDateTime.Parse("2026-12-14T11:30:00Z");
            W3CDateTime sameInstant = W3CDateTime.Parse("2026-12-14T12:30:00+01:00");
            // 12:00+01:00 is 11:00Z, half an hour before utc.
            W3CDateTime earlier = W3CDateTime.Parse("2026-12-14T12:00:00+01:00");
            // 07:00-05:00 is 12:00Z, so it sorts after 11:30Z.
            W3CDateTime later = W3CDateTime.Parse("2026-12-14T07:00:00-05:00");

            Assert.True(utc == sameInstant && utc.Equals(sameInstant) && !(utc != sameInstant));
            Assert.Equal(utc.GetHashCode(), sameInstant.GetHashCode());
            Assert.True(earlier < utc && earlier <= utc && utc <= sameInstant && utc >= sameInstant);
            Assert.True(later > utc && later >= utc && earlier != utc && !(earlier > utc));
        }
    }
}
