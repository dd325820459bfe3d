/*
 * Stores Schedule records, found by Guid id or by a sequence of ids, and counts them. Program adds
 * a schedule through it and saves through another repository's UnitOfWork in the same scope.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.OSSSO.Domain.Common;

namespace Ixdalin.OSSSO.Domain.AggregatesModel
{
    public interface IScheduleRepository
    {
        IUnitOfWork UnitOfWork { get; }

        Task<List<Schedule>> QueryAsync(IEnumerable<Guid> ids, CancellationToken cancellationToken);

        Task<Schedule> FindAsync(Guid id, CancellationToken cancellationToken);

        Schedule Add(Schedule schedule);

        void Update(Schedule scheduleToUpdate);

        void Delete(Schedule schedule);

        Task<int> CountAsync(CancellationToken cancellationToken);
    }
}
