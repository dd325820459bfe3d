// Stand-in for the maker's message contracts (not served): only the members that the infrastructure uses.
using Ixdalin.MessageBroker.Contracts.Enums;

namespace Ixdalin.MessageBroker.Contracts.Payloads
{
    public class OssSoCard
    {
        public CardState CardState { get; set; }

        public string CredentialHolderId { get; set; }

        public string CodeData { get; set; }

        public CardType CardType { get; set; }
    }
}
