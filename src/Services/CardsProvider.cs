/*
 * Looks up a card by its code data through a MassTransit request/response exchange and maps the
 * first returned card to the domain Card type. The private request type fixes the card type to
 * Mifare and carries a constant domain id.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using Ixdalin.MessageBroker.Contracts.RequestResponse.Cards;
using Ixdalin.OSSSO.Domain.Services.Cards;
using MassTransit;
using CardType = Ixdalin.MessageBroker.Contracts.Enums.CardType;

namespace Ixdalin.OSSSO.Infrastructure.Services
{
    public class CardsProvider : ICardsProvider
    {
        private readonly IRequestClient<IOssSoCardsRequest> _getCardRequestClient;
        private readonly IMapper _mapper;

        public CardsProvider(IRequestClient<IOssSoCardsRequest> getCardRequestClient, IMapper mapper)
        {
            _getCardRequestClient = getCardRequestClient ?? throw new ArgumentNullException(nameof(getCardRequestClient));
            _mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
        }

        public async Task<Card> GetCardByCodeDataAsync(string codeData, CancellationToken cancellationToken)
        {
            // Null or empty code data fails before any message is sent.
            if (string.IsNullOrEmpty(codeData)) throw new ArgumentException("Value cannot be null or empty.", nameof(codeData));

            var request = new GetCardRequest(codeData);
            var response = await _getCardRequestClient.GetResponse<IOssSoCardsResponse>(request, cancellationToken);
            // Any null along the response chain, or an empty card list, leaves card null. When
            // several cards come back, only the first is used.
            var card = response?.Message?.Cards?.FirstOrDefault();
            // AutoMapper converts the message-contract card into the domain Card.
            return _mapper.Map<Card>(card);
        }

        private class GetCardRequest : IOssSoCardsRequest
        {
            public GetCardRequest(string codeData)
            {
                if (string.IsNullOrEmpty(codeData)) throw new ArgumentException("Value cannot be null or empty.", nameof(codeData));

                CodeData = codeData;
            }

            public string CodeData { get; }

            public CardType CardType => CardType.Mifare;

            public string DomainId => "ACE";
        }
    }
}
