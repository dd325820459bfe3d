/*
 * Returns string values for the given licence keys. Program expects a KeyNotFoundException when no
 * values come back.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Ixdalin.OSSSO.Domain.Services.Licenses
{
    public interface ILicenseProvider
    {
        Task<Dictionary<string, string>> GetLicenseValuesAsync(IEnumerable<string> keys, CancellationToken cancellationToken);
    }
}
