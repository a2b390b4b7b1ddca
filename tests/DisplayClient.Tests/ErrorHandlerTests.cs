/*
 * Checks that StringIntoInt returns 0 for non-numeric text and logs an Error entry whose message
 * starts with the ConvertHandler category.
 */
using System.Diagnostics;
using System.Linq;
using Xunit;

namespace TelneRex.Tests
{
    public class ErrorHandlerTests : WorkingFolder
    {
        [Fact]
        public void AFailedConversionGivesZeroAndLogsAnErrorWithItsCategory()
        {
            Assert.Equal(0, new ConvertHandler().StringIntoInt("abc"));

            EventLogEntry last = new EventLog("PrivaBex TelneRex").Entries.Cast<EventLogEntry>().Last();
            Assert.Equal(EventLogEntryType.Error, last.EntryType);
            Assert.StartsWith("Kategorie:\nConvertHandler", last.Message);
        }
    }
}
