/*
 * Returns a completed task holding an active Mifare card for whatever code data is passed in,
 * echoing that code data and using a fixed credential holder id; no lookup is made.
 */
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.OSSSO.Domain.Services.Cards;

namespace Ixdalin.OSSSO.Infrastructure.Services
{
    public class CardsProviderMock : ICardsProvider
    {
        public Task<Card> GetCardByCodeDataAsync(string codeData, CancellationToken cancellationToken)
        {
            return Task.FromResult(new Card
            {
                CardState = CardState.Active,
                CredentialHolderId = "00CFC91B9AF646C7",
                CodeData = codeData,
                CardType = CardType.Mifare
            });
        }
    }
}
