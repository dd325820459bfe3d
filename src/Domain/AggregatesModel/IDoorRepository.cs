/*
 * Stores Door entities, looked up by Guid id, by a sequence of ids, or by door number within a
 * site number, and counts them. The id-sequence overload returns a read-only list. Both QueryAsync
 * overloads accept null, so a null argument needs a cast.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.OSSSO.Domain.Common;

namespace Ixdalin.OSSSO.Domain.AggregatesModel
{
    public interface IDoorRepository
    {
        IUnitOfWork UnitOfWork { get; }

        Task<List<Door>> QueryAsync(Guid? id, CancellationToken cancellationToken);

        Task<Door> FindAsync(Guid id, CancellationToken cancellationToken);

        Task<IReadOnlyList<Door>> QueryAsync(IEnumerable<Guid> ids, CancellationToken cancellationToken);

        Task<Door> GetByDoorIdAsync(int doorId, int siteId, CancellationToken cancellationToken);

        Door Add(Door door);

        void Update(Door door);

        void Delete(Door door);

        Task<int> GetNumberOfDoorsAsync(CancellationToken cancellationToken);
    }
}
