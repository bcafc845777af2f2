using System;
using System.Collections.Generic;
using System.Text;

namespace Vista.PassManagement.ICal.InternetCalendar
{
    class Calendar
    {
        private readonly List<Event> _events = new List<Event>();

        private const string Header = "BEGIN:VCALENDAR\r\n"
                                      + "VERSION:2.0\r\n"
                                      + "PRODID:-//Example//iCal Connector//EN\r\n";

        private const string Footer = "END:VCALENDAR\r\n";

        public void AddEvent(Event e)
        {
            _events.Add(e);    
        }

        internal static string Escape(string calString)
        {
            return calString?.Replace(",", "\\,").Replace(";", "\\;");
        }

        private string Fold(string escapedString)
        {
            StringBuilder sb = new StringBuilder();
            var writtenBytes = 0;
            foreach (var c in escapedString)
            {
                // A surrogate pair, counted 3 bytes a half, is never split: fold before it unless it fits.
                if (char.IsHighSurrogate(c) && writtenBytes + 6 > 75)
                {
                    sb.Append("\r\n ");
                    writtenBytes = 1;
                }
                sb.Append(c);
                // Counts bytes, not chars, so a two-byte letter advances the count by 2 and
                // multibyte text still folds before the line limit.
                writtenBytes += Encoding.UTF8.GetByteCount(c.ToString());
                if (c == '\n' )
                    writtenBytes = 0;
 
                // Breaks a line once 73 UTF-8 bytes are written, but never between CR and LF; the
                // inserted CRLF plus space starts the next line, counted as one byte.
                if (writtenBytes >= 73 && c != '\r')
                {
                    sb.Append("\r\n ");
                    writtenBytes = 1;
                }
            }
            return sb.ToString();
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(Header);
            foreach (var e in _events)
            {
                sb.Append(e);
            }
            sb.Append(Footer);
            // Events escape their text values, so structural separators such as GEO's semicolon stay.
            return Fold(sb.ToString());
        }
    }
}
