// Stand-in for the maker's card service (not available here): answers a cards request with the
// cards, out of those that its caller gives it, whose code data matches the request's.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixdalin.MessageBroker.Contracts.Payloads;
using Ixdalin.MessageBroker.Contracts.RequestResponse.Cards;
using MassTransit;

namespace Stubs.Services
{
    public class CardService : IConsumer<IOssSoCardsRequest>
    {
        private readonly IEnumerable<OssSoCard> _cards;

        public CardService(IEnumerable<OssSoCard> cards)
        {
            _cards = cards;
        }

        public Task Consume(ConsumeContext<IOssSoCardsRequest> context)
        {
            var cards = _cards.Where(card => card.CodeData == context.Message.CodeData).ToList();
            return context.RespondAsync<IOssSoCardsResponse>(new { Cards = cards });
        }
    }
}
