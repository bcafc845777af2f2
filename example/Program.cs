/*
 * Program.cs runs from the command line and takes the path of an order JSON file and the path of
 * an output folder. The JSON must have a "LangElements" object whose values are all strings;
 * "CustomerOrder" is optional. The program builds a request from the JSON, sets up the connector,
 * then calls GetPasses. The exit code is 2 for wrong arguments, 1 when the connector throws
 * ArgumentException, and 0 once every pass is written.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Text.Json;
using Vista.PassManagement.Contracts;
using Vista.PassManagement.OrderContent;

namespace Vista.PassManagement.ICal.Example
{
    /// <summary>
    /// Does the host's part: reads an order and its labels from JSON, asks the connector for the
    /// passes and writes each one to the output folder.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: dotnet run --project example -- <order.json> <output folder>");
                return 2;
            }

            // With "using var", the document is disposed only when Main returns, so the order
            // below is deserialized while the document is still live. A missing "LangElements"
            // property makes GetProperty throw, and that exception is not caught.
            using var json = JsonDocument.Parse(File.ReadAllText(args[0]));
            var langElements = new NameValueCollection();
            foreach (var label in json.RootElement.GetProperty("LangElements").EnumerateObject())
                langElements[label.Name] = label.Value.GetString();

            // A JSON file without "CustomerOrder" sends a null order, which the connector rejects
            // with ArgumentException; the catch below reports that case as exit code 1.
            var request = new ConnectorPassRequest
            {
                CustomerOrder = json.RootElement.TryGetProperty("CustomerOrder", out var order) ? order.Deserialize<Order>() : null,
                LangElements = langElements
            };

            var connector = new Connector();
            connector.SetupConnector(new ConnectorSetupRequest());
            ConnectorPassResponse response;
            try
            {
                response = connector.GetPasses(request);
            }
            catch (ArgumentException e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }

            Directory.CreateDirectory(args[1]);
            foreach (var pass in response.Passes)
            {
                // The connector replaces "/" in a film name with "_", so "Night/Day" is written as
                // "Night_Day.ics" inside the folder.
                var path = Path.Combine(args[1], pass.FileName + pass.FileExtension);
                File.WriteAllBytes(path, pass.Content);
                Console.WriteLine("{0} {1}", pass.PassType, path);
            }
            return 0;
        }
    }
}
