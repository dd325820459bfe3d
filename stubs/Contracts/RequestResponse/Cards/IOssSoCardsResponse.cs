// Stand-in for the maker's message contracts (not served): only the members that the infrastructure uses.
using System.Collections.Generic;
using Ixdalin.MessageBroker.Contracts.Payloads;

namespace Ixdalin.MessageBroker.Contracts.RequestResponse.Cards
{
    public interface IOssSoCardsResponse
    {
        IEnumerable<OssSoCard> Cards { get; }
    }
}
