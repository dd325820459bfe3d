// Stand-in for the maker's message contracts (not served): only the members that the infrastructure uses.
namespace Ixdalin.MessageBroker.Contracts.Payloads
{
    public class LicenseValue
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }
}
