using AutoMapper;
using Ixdalin.MessageBroker.Contracts.Payloads;
using Ixdalin.OSSSO.Domain.Services.Cards;

namespace Ixdalin.OSSSO.Infrastructure.Services
{
    /// <summary>
    /// Maps the card service's card to the domain card, for CardsProvider.
    /// </summary>
    public class CardProfile : Profile
    {
        public CardProfile()
        {
            CreateMap<OssSoCard, Card>();
        }
    }
}
