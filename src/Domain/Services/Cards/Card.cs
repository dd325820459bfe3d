/*
 * Domain view of a card: its state, type, code data and holder id, filled from the contract card
 * by CardProfile.
 */
namespace Ixdalin.OSSSO.Domain.Services.Cards
{
    public class Card
    {
        public CardState CardState { get; set; }

        public string CredentialHolderId { get; set; }

        public string CodeData { get; set; }

        public CardType CardType { get; set; }
    }
}
