/*
 * Turns a customer order into iCalendar passes. It checks the request and returns an empty pass
 * list when the order books no sessions. Otherwise it hands the order's sessions and the request's
 * language elements to a PassGenerator, which makes one pass per session.
 */
using System;

using Vista.PassManagement.ICal.PassGeneration;
using Vista.PassManagement.Contracts;
using System.Linq;

namespace Vista.PassManagement.ICal
{
    public class Connector : IPassConnector
    {
        /// <summary>
        /// The setup request is ignored; the connector holds no state to configure.
        /// </summary>
        public void SetupConnector(ConnectorSetupRequest request)
        {
            //  NOP
        }

        public ConnectorPassResponse GetPasses(ConnectorPassRequest request)
        {
            if (request == null)
                throw new ArgumentNullException("request");

            if (request.CustomerOrder == null)
                throw new ArgumentException("ConnectorPassRequest does not contain a customer order.");

            // Only add ical passes on order which book sessions
            if(request.CustomerOrder.SessionDetails == null || request.CustomerOrder.SessionDetails.Any() == false)
                return new ConnectorPassResponse() {Passes = Enumerable.Empty<Pass>()};

            // The language elements supply the localized labels that the generator writes into
            // each event description.
            var iCalGenerator = new PassGenerator(request.LangElements);
            return new ConnectorPassResponse {Passes = iCalGenerator.GetPasses(request.CustomerOrder)};
        }
    }
}
