/*
 * Fetches license values for a set of key names through a MassTransit request client and returns
 * them as a dictionary. The keys are logged, wrapped in the private LicenseRequest and sent. A
 * response without license values becomes a KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.MessageBroker.Contracts.Payloads;
using Ixdalin.MessageBroker.Contracts.RequestResponse.Licenses;
using Ixdalin.OSSSO.Domain.Services.Licenses;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace Ixdalin.OSSSO.Infrastructure.Services
{
    public class LicenseProvider : ILicenseProvider
    {
        private readonly IRequestClient<ILicenseRequest> _licenseRequestClient;
        private readonly ILogger<LicenseProvider> _logger;

        public LicenseProvider(IRequestClient<ILicenseRequest> licenseRequestClient, ILogger<LicenseProvider> logger)
        {
            _licenseRequestClient = licenseRequestClient ?? throw new ArgumentNullException(nameof(licenseRequestClient));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public async Task<Dictionary<string, string>> GetLicenseValuesAsync(IEnumerable<string> keys, CancellationToken cancellationToken)
        {
            if (keys == null) throw new ArgumentNullException(nameof(keys));

            // Reuses the input when it is already an array, so a lazy sequence is enumerated only
            // once and the same keys are both logged and sent.
            var keysArray = keys as string[] ?? keys.ToArray();

            // Example: keys A and B are logged as "A, B". An empty sequence is still sent.
            _logger.LogDebug("Request license value for keys \"{KeyName}\"", string.Join(", ", keysArray));

            var request = new LicenseRequest(keysArray);
            var response = await _licenseRequestClient.GetResponse<ILicenseResponse>(request, cancellationToken);
            var licenseResponse = response?.Message?.LicenseValues;

            if (licenseResponse == null)
                throw new KeyNotFoundException("License request does not return a value");

            // Keys are taken as returned, and a repeated key in the response makes ToDictionary
            // throw ArgumentException.
            return licenseResponse.ToDictionary(x => x.Key, x => x.Value);
        }

        private class LicenseRequest : ILicenseRequest
        {
            public LicenseRequest(IEnumerable<string> keys)
            {
                Keys = keys ?? throw new ArgumentNullException(nameof(keys));
            }

            public IEnumerable<string> Keys { get; }
        }
    }
}
