// Stand-in for the maker's licence service (not available here): it always refuses, answering a
// licence request with no licence values.
using System.Threading.Tasks;
using Ixdalin.MessageBroker.Contracts.RequestResponse.Licenses;
using MassTransit;

namespace Stubs.Services
{
    public class LicenseService : IConsumer<ILicenseRequest>
    {
        public Task Consume(ConsumeContext<ILicenseRequest> context)
        {
            return context.RespondAsync<ILicenseResponse>(new { });
        }
    }
}
