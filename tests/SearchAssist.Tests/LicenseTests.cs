using System;
using System.Runtime.InteropServices;
using SearchAssist;
using SeriousBit.Licensing;
using Xunit;

namespace SearchAssist.Tests
{
    /// <summary>
    /// The licence: no made-up key passes, and the trial counts its days from its start.
    /// </summary>
    public class LicenseTests
    {
        [Fact]
        public void MadeUpKeyIsRefused()
        {
            // CheckProductKey returns true for a key that does not pass.
            Assert.True(new LicenseCheck().CheckProductKey("ABCDE-12345-FGHIJ-67890"));
        }

        [Fact]
        public void TrialCountsDaysFromItsStart()
        {
            GuidAttribute attribute = (GuidAttribute)typeof(Search).Assembly.GetCustomAttributes(typeof(GuidAttribute), true)[0];
            TimeBomb timeBomb = new TimeBomb(30, new Guid(attribute.Value));
            DateTime savedStart = timeBomb.StartDate;

            timeBomb.StartDate = DateTime.Today.AddDays(-10);
            timeBomb.Update();
            try
            {
                Assert.Equal(20, new LicenseCheck().GetTrialDaysLeft());
            }
            finally
            {
                timeBomb.StartDate = savedStart;
                timeBomb.Update();
            }
        }
    }
}
