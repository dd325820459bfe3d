// Stand-in for the maker's message contracts (not served): only the members that the infrastructure uses.
namespace Ixdalin.MessageBroker.Contracts.Enums
{
    public enum CardType
    {
        Mifare,
        Desfire
    }
}
