// Stand-in for the host's contract types (the pass management server that loads the connector is
// not here): only the members that the connector uses.
using System.Collections.Generic;
using System.Collections.Specialized;
using Vista.PassManagement.OrderContent;

namespace Vista.PassManagement.Contracts
{
    public interface IPassConnector
    {
        void SetupConnector(ConnectorSetupRequest request);
        ConnectorPassResponse GetPasses(ConnectorPassRequest request);
    }

    public class ConnectorSetupRequest
    {
    }

    public class ConnectorPassRequest
    {
        public Order CustomerOrder { get; set; }
        public NameValueCollection LangElements { get; set; }
    }

    public class ConnectorPassResponse
    {
        public IEnumerable<Pass> Passes { get; set; }
    }

    public class Pass
    {
        public Pass(string passType, string fileExtension, byte[] content, string fileName)
        {
            PassType = passType;
            FileExtension = fileExtension;
            Content = content;
            FileName = fileName;
        }

        public string PassType { get; }
        public string FileExtension { get; }
        public byte[] Content { get; }
        public string FileName { get; }
    }
}
