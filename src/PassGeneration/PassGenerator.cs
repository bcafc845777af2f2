/*
 * Builds one .ics pass per booked session. Each session becomes a Calendar holding a single Event
 * whose summary joins the film and cinema names and whose description is assembled from localized
 * labels. The calendar text is serialized to UTF-8 and wrapped in a Pass named after the film,
 * with characters that are invalid in file names removed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using Vista.PassManagement.ICal.InternetCalendar;
using Vista.PassManagement.Contracts;
using Vista.PassManagement.OrderContent;
using System.IO;

namespace Vista.PassManagement.ICal.PassGeneration
{
    class PassGenerator
    {
        /// <summary>
        /// Labels are looked up by key. A missing key yields null, which AppendFormat renders as
        /// empty text.
        /// </summary>
        private NameValueCollection _langElements;

        public PassGenerator(NameValueCollection langElements)
        {
            _langElements = langElements;
        }

        /// <summary>
        /// Returns a list of iCal passes created from the user order
        /// </summary>
        /// <param name="order">The user order</param>
        public IEnumerable<Pass> GetPasses(Order order)
        {
            var passes = new List<Pass>();
            foreach (var session in order.SessionDetails)
            {
                var calendar = GenerateCalendar(session);
                passes.Add(CalendarToPass(calendar, session.FilmName));
            }
            return passes;
        }

        private Calendar GenerateCalendar(Session session)
        {
            var ical = new Calendar();
            // For example, film "Up" at cinema "Centro" gives "Up: Centro", and an empty cinema
            // name leaves just "Up".
            var summary = string.Format("{0}{1}", session.FilmName,
                string.IsNullOrEmpty(session.CinemaLocation.Name) ? "" : ": " + session.CinemaLocation.Name);
            string description = BuildDescription(session);

            var sessionEvent = new Event
            {
                Summary = summary,
                Description = description,
                Start = session.SessionRealShow,
                End = session.SessionRealShow.AddMinutes(session.FilmDuration),
                Location = session.CinemaLocation.Address,
                Latitude = session.CinemaLocation.Latitude,
                Longitude = session.CinemaLocation.Longitude
            };
            ical.AddEvent(sessionEvent);
            return ical;
        }

        private string BuildDescription(Session session)
        {
            var sb = new StringBuilder();

            // The "\\n" literals are a backslash followed by n, the iCalendar escape for a line
            // break, so the description stays one content line until folding.
            sb.AppendFormat("{0},\\n\\n", _langElements["Gratitude"]);
            sb.AppendFormat("{0}:\\n", _langElements["TicketInfoLeader"]);

            sb.AppendFormat("{0}: {1}\\n", _langElements["Tickets"], FormatTickets(session.Tickets));
            var formattedSeats = session.GetFormattedSeats();
            if (!string.IsNullOrEmpty(formattedSeats))
            {
                sb.AppendFormat("{0}: {1}\\n", _langElements["Seats"], formattedSeats);
            }

            if (!string.IsNullOrEmpty(session.SessionScreenName))
            {
                sb.AppendFormat("{0}: {1}\\n", _langElements["Screen"], session.SessionScreenName);
            }

            sb.Append("\\n");


            if (!string.IsNullOrEmpty(session.CinemaLocation.ParkingInstructions)
                || !string.IsNullOrEmpty(session.CinemaLocation.TransportInstructions))
            {
                sb.AppendFormat("{0}:\\n\\n", _langElements["CinemaInfoLeader"]);
                // A break follows the transport text only when it is present, so the parking text
                // otherwise starts directly after the leader.
                sb.AppendFormat("{0}{1}", session.CinemaLocation.TransportInstructions,
                    string.IsNullOrEmpty(session.CinemaLocation.TransportInstructions) ? "" : "\\n");
                sb.AppendFormat("{0}", session.CinemaLocation.ParkingInstructions);
            }

            return sb.ToString();
        }


        private string FormatTickets(IEnumerable<SessionTicket> tickets)
        {
            // Tickets are grouped by type name; two "Adulto" and one "Nino" become "2 Adulto, 1
            // Nino".
            var ticketItems =
                from t in tickets
                group t by t.TicketTypeName into g
                select new { g.Key, Count = g.Count() };

            var sb = new StringBuilder();

            ticketItems = ticketItems.ToList(); // Prevent multiple enumerations
            foreach (var item in ticketItems)
            {
                // 2 Adulto
                sb.AppendFormat("{0} {1}", item.Count, item.Key);
                // This is a reference comparison against the same materialized list, so only the
                // final item skips the separator.
                if (item != ticketItems.Last())
                {
                    sb.Append(", ");
                }
            }

            return sb.ToString();
        }

        private Pass CalendarToPass(Calendar calendar, string filmName)
        {
            var userFriendlyFilmName = RemoveInvalidCharsFromFileName(filmName);
            // The bytes are UTF-8, matching the byte counts that Calendar's folding uses.
            return new Pass("iCal", ".ics", Encoding.UTF8.GetBytes(calendar.ToString()), userFriendlyFilmName);
        }

        private string RemoveInvalidCharsFromFileName(string filmName)
        {
            var invalidChars = Path.GetInvalidFileNameChars();

            // Each run of invalid characters acts as a split point, and the pieces are joined with
            // underscores; "Part 1/2." becomes "Part 1_2" after trailing dots are trimmed.
            string[] components = filmName.Split(invalidChars, StringSplitOptions.RemoveEmptyEntries);
            return string.Join("_", components).TrimEnd('.');
        }
    }
}
