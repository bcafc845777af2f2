/*
 * These xUnit tests call Connector.GetPasses through the GetPasses helper, which wraps the given
 * sessions in an order that uses the shared Labels. Each pass's bytes are decoded as UTF-8 by
 * Text. Unfold then removes iCalendar line folds, so each assertion can match a whole logical
 * line. The tests cover file naming, the times, the escaped DESCRIPTION layout, request checks,
 * the leaving out of empty parts, and folding at 75 bytes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using Vista.PassManagement.Contracts;
using Vista.PassManagement.OrderContent;
using Xunit;

namespace Vista.PassManagement.ICal.Tests
{
    public class ConnectorTests
    {
        /// <summary>
        /// The keys are the label names the connector looks up, and the values appear in
        /// DESCRIPTION. For example, "Thanks" comes out as "Thanks\," with the comma escaped.
        /// </summary>
        private static readonly NameValueCollection Labels = new NameValueCollection
        {
            {"Gratitude", "Thanks"}, {"TicketInfoLeader", "Your tickets"}, {"Tickets", "Tickets"},
            {"Seats", "Seats"}, {"Screen", "Screen"}, {"CinemaInfoLeader", "Getting here"}
        };

        // A session with only what every session has: no cinema name, seat, screen or instructions.
        private static Session BareSession(string filmName)
        {
            // Without a cinema name, SUMMARY is the film name alone. The ticket has no seat and
            // the session has no screen, so neither appears in the description.
            return new Session
            {
                FilmName = filmName, FilmDuration = 90, SessionRealShow = new DateTime(2026, 12, 21, 17, 0, 0),
                CinemaLocation = new CinemaLocation {Address = "Harbour Road 4"},
                Tickets = new[] {new SessionTicket {TicketTypeName = "Adult"}}
            };
        }

        private static List<Pass> GetPasses(params Session[] sessions)
        {
            var request = new ConnectorPassRequest {CustomerOrder = new Order {SessionDetails = sessions}, LangElements = Labels};
            return new Connector().GetPasses(request).Passes.ToList();
        }

        private static string Text(Pass pass)
        {
            return Encoding.UTF8.GetString(pass.Content);
        }

        /// <summary>
        /// A folded line continues on the next line after CRLF and a single space. Removing that
        /// three-character sequence restores the logical line.
        /// </summary>
        private static string Unfold(string ics)
        {
            return ics.Replace("\r\n ", "");
        }

        [Fact]
        public void GetPasses_GivesOneCalendarPerSessionInOrder()
        {
            // DTEND is the start plus FilmDuration: 19:30 plus 125 minutes gives 21:35. Tickets
            // are counted by type in first-seen order (2 Adult, 1 Child), while seats stay in
            // ticket order F12, F14, F13 and are not sorted.
            var full = new Session
            {
                FilmName = "Spirited Away", FilmDuration = 125, SessionRealShow = new DateTime(2026, 12, 20, 19, 30, 0),
                SessionScreenName = "3",
                CinemaLocation = new CinemaLocation
                {
                    Name = "Central", Address = "High Street 12", Latitude = 40.4153m, Longitude = -3.7074m,
                    TransportInstructions = "Bus 5", ParkingInstructions = "Car park B"
                },
                Tickets = new[]
                {
                    new SessionTicket {TicketTypeName = "Adult", Seat = "F12"},
                    new SessionTicket {TicketTypeName = "Child", Seat = "F14"},
                    new SessionTicket {TicketTypeName = "Adult", Seat = "F13"}
                }
            };

            var passes = GetPasses(full, BareSession("Night/Day"));

            Assert.Equal(new[] {"Spirited Away", "Night_Day"}, passes.Select(p => p.FileName));
            Assert.All(passes, p => Assert.Equal(("iCal", ".ics"), (p.PassType, p.FileExtension)));
            var ics = Unfold(Text(passes[0]));
            Assert.Contains("\r\nSUMMARY:Spirited Away: Central\r\n", ics);
            Assert.Contains("\r\nDTSTART:20261220T193000\r\n", ics);
            Assert.Contains("\r\nDTEND:20261220T213500\r\n", ics);
            Assert.Contains("\r\nLOCATION:High Street 12\r\n", ics);
            Assert.Contains("\r\nGEO:40.4153;-3.7074\r\n", ics);
            Assert.Contains(@"DESCRIPTION:Thanks\,\n\nYour tickets:\nTickets: 2 Adult\, 1 Child\nSeats: F12\, F14\, F13\n"
                            + @"Screen: 3\n\nGetting here:\n\nBus 5\nCar park B" + "\r\n", ics);
            // The file name changes the slash to "_", but the SUMMARY keeps "Night/Day".
            Assert.Contains("\r\nSUMMARY:Night/Day\r\n", Unfold(Text(passes[1])));
        }

        [Fact]
        public void GetPasses_ChecksTheRequest()
        {
            var connector = new Connector();
            // A null request and a null order both throw. An order with no SessionDetails, or with
            // no sessions at all, yields no passes.
            Assert.Throws<ArgumentNullException>(() => connector.GetPasses(null));
            Assert.Throws<ArgumentException>(() => connector.GetPasses(new ConnectorPassRequest {LangElements = Labels}));
            Assert.Empty(connector.GetPasses(new ConnectorPassRequest {CustomerOrder = new Order(), LangElements = Labels}).Passes);
            Assert.Empty(GetPasses());
        }

        [Fact]
        public void GetPasses_LeavesOutMissingParts()
        {
            var parkingOnly = BareSession("Night");
            parkingOnly.CinemaLocation.ParkingInstructions = "Car park B";

            var passes = GetPasses(BareSession("Day"), parkingOnly);

            var bare = Unfold(Text(passes[0]));
            Assert.Contains("\r\nSUMMARY:Day\r\n", bare);
            // When there are no seats, screen or instructions, the description ends after the
            // ticket line plus a blank line, with no "Getting here" section.
            Assert.Contains(@"DESCRIPTION:Thanks\,\n\nYour tickets:\nTickets: 1 Adult\n\n" + "\r\n", bare);
            // A single instruction is enough to bring in the "Getting here" section, which then
            // holds only that line.
            Assert.Contains(@"Tickets: 1 Adult\n\nGetting here:\n\nCar park B" + "\r\n", Unfold(Text(passes[1])));
        }

        [Fact]
        public void GetPasses_FoldsLongLinesAndEscapesSeparators()
        {
            // "SUMMARY:" plus 64 letters fills a line to 72 bytes; an emoji there straddles the fold.
            var filmNames = new[] {string.Concat(Enumerable.Repeat("Ñandú; el, ", 20)), new string('x', 64), new string('x', 64) + "🎬"};

            // Zip pairs each name with a pass, which relies on the passes coming back in session
            // order.
            foreach (var (filmName, pass) in filmNames.Zip(GetPasses(filmNames.Select(BareSession).ToArray())))
            {
                var ics = Text(pass);
                // Every physical line must fit in 75 UTF-8 bytes and contain no stray CR.
                Assert.All(ics.Split("\r\n"), line => Assert.True(Encoding.UTF8.GetByteCount(line) <= 75 && !line.Contains('\r'), line));
                // If a fold split the 4-byte emoji, the CRLF and space would sit inside its byte
                // sequence. Decoding would then produce replacement characters and this match
                // would fail.
                Assert.Contains("\r\nSUMMARY:" + filmName.Replace(",", "\\,").Replace(";", "\\;") + "\r\n", Unfold(ics));
            }
        }
    }
}
