/*
 * Holds one calendar event and renders it as a VEVENT block of CRLF-terminated property lines.
 * Dates are written in a compact local-time pattern with no zone suffix. Text properties pass
 * through Calendar.Escape, and the result is later concatenated and folded by Calendar.
 */
using System;
using System.Globalization;
using System.Text;

namespace Vista.PassManagement.ICal.InternetCalendar
{
    class Event
    {
        private const string Header = "BEGIN:VEVENT\r\n";

        private const string Footer = "END:VEVENT\r\n";

        public Event()
        {
            // The stamp is taken when the event is created, not when it is rendered, so DTSTAMP
            // reflects construction time.
            _timeStamp = DateTime.Now;
        }

        public Event(DateTime start, DateTime end, string summary, string description, string location, decimal latitude, decimal longitude)
        {
            _timeStamp = DateTime.Now;
            Start = start;
            End = end;
            Summary = summary;
            Description = description;
            Location = location;
            Latitude = latitude;
            Longitude = longitude;
        }

        private readonly DateTime _timeStamp;

        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public string Summary { get; set; }
        public string Description { get; set; }
        public string Location { get; set; }
        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(Header);
            // The literal T separates date and time, and no UTC marker is added, so all three
            // timestamps are local times.
            sb.AppendFormat("DTSTAMP:{0}\r\n", _timeStamp.ToString(@"yyyyMMddTHHmmss"));
            sb.AppendFormat("DTSTART:{0}\r\n", Start.ToString(@"yyyyMMddTHHmmss"));
            sb.AppendFormat("DTEND:{0}\r\n", End.ToString(@"yyyyMMddTHHmmss"));
            sb.AppendFormat("LOCATION:{0}\r\n", Calendar.Escape(Location));
            // Invariant culture keeps the decimal point, so a latitude renders as 51.5 rather than
            // 51,5 under cultures that use a comma.
            sb.AppendFormat("GEO:{0};{1}\r\n", Latitude.ToString(CultureInfo.InvariantCulture), Longitude.ToString(CultureInfo.InvariantCulture));
            sb.AppendFormat("SUMMARY:{0}\r\n", Calendar.Escape(Summary));
            sb.AppendFormat("DESCRIPTION:{0}\r\n", Calendar.Escape(Description));
            sb.Append(Footer);
          
            return sb.ToString();
        }
    }
}
