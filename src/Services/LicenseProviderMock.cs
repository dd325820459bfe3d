/*
 * Returns the same two license entries for any keys: IsOSOActive as True and MaxNoOfLocks as
 * 65535, the ushort maximum. The requested keys are ignored, and a new dictionary is built on each
 * call.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.OSSSO.Domain.Services.Licenses;

namespace Ixdalin.OSSSO.Infrastructure.Services
{
    [ExcludeFromCodeCoverage]
    public class LicenseProviderMock : ILicenseProvider
    {
        public Task<Dictionary<string, string>> GetLicenseValuesAsync(IEnumerable<string> keys, CancellationToken cancellationToken)
        {
            return Task.FromResult(new Dictionary<string, string>
            {
                { "IsOSOActive", bool.TrueString },
                { "MaxNoOfLocks", ushort.MaxValue.ToString() }
            });
        }
    }
}
