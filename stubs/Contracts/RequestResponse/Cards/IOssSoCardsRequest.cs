// Stand-in for the maker's message contracts (not served): only the members that the infrastructure uses.
using Ixdalin.MessageBroker.Contracts.Enums;

namespace Ixdalin.MessageBroker.Contracts.RequestResponse.Cards
{
    public interface IOssSoCardsRequest
    {
        string CodeData { get; }

        CardType CardType { get; }

        string DomainId { get; }
    }
}
