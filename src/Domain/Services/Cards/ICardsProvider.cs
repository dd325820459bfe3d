/*
 * Looks up a card by its code data. Program resolves it as CardsProvider and uses the returned
 * holder id.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Ixdalin.OSSSO.Domain.Services.Cards
{
    public interface ICardsProvider
    {
        Task<Card> GetCardByCodeDataAsync(string codeData, CancellationToken cancellationToken);
    }
}
