// Stand-in for the host's order types (the pass management server that loads the connector is
// not here): only the members that the connector uses, and the seat that a ticket books.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Vista.PassManagement.OrderContent
{
    public class Order
    {
        public IEnumerable<Session> SessionDetails { get; set; }
    }

    public class Session
    {
        public string FilmName { get; set; }
        public int FilmDuration { get; set; }
        public DateTime SessionRealShow { get; set; }
        public string SessionScreenName { get; set; }
        public CinemaLocation CinemaLocation { get; set; }
        public IEnumerable<SessionTicket> Tickets { get; set; }

        /// <summary>
        /// The booked seats joined with ", ", or an empty string when no ticket has a seat.
        /// </summary>
        public string GetFormattedSeats()
        {
            return string.Join(", ", Tickets.Select(t => t.Seat).Where(s => !string.IsNullOrEmpty(s)));
        }
    }

    public class SessionTicket
    {
        public string TicketTypeName { get; set; }
        public string Seat { get; set; }
    }

    public class CinemaLocation
    {
        public string Name { get; set; }
        public string Address { get; set; }
        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }
        public string ParkingInstructions { get; set; }
        public string TransportInstructions { get; set; }
    }
}
