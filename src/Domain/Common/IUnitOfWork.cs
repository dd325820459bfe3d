/*
 * Saves a repository's pending changes. Each repository interface exposes one as UnitOfWork.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Ixdalin.OSSSO.Domain.Common
{
    public interface IUnitOfWork
    {
        Task SaveEntitiesAsync(CancellationToken cancellationToken = default(CancellationToken));
    }
}
