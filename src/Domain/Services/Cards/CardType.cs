/*
 * A card's type. Mifare comes first, so it is the default.
 */
namespace Ixdalin.OSSSO.Domain.Services.Cards
{
    public enum CardType
    {
        Mifare,
        Desfire
    }
}
