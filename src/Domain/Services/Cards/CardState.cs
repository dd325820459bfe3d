/*
 * A card's state. Active comes first, so it is the default.
 */
namespace Ixdalin.OSSSO.Domain.Services.Cards
{
    public enum CardState
    {
        Active,
        Blocked
    }
}
