// Stand-in for the maker's message contracts (not served): only the members that the infrastructure uses.
using System.Collections.Generic;

namespace Ixdalin.MessageBroker.Contracts.RequestResponse.Licenses
{
    public interface ILicenseRequest
    {
        IEnumerable<string> Keys { get; }
    }
}
