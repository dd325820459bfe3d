/*
 * Stores DoorGroup entities, looked up by Guid id, by a sequence of ids, or by group number within
 * a site number. Both QueryAsync overloads accept null, one as Guid? and one as IEnumerable<Guid>,
 * so a call passing null needs a cast to choose between them.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.OSSSO.Domain.Common;

namespace Ixdalin.OSSSO.Domain.AggregatesModel
{
    public interface IDoorGroupRepository
    {
        IUnitOfWork UnitOfWork { get; }

        Task<List<DoorGroup>> QueryAsync(Guid? id, CancellationToken cancellationToken);

        Task<List<DoorGroup>> QueryAsync(IEnumerable<Guid> doorGroupIds, CancellationToken cancellationToken);

        Task<DoorGroup> FindAsync(Guid id, CancellationToken cancellationToken);

        Task<DoorGroup> GetByDoorGroupIdAsync(int doorGroupId, int siteId, CancellationToken cancellationToken);

        DoorGroup Add(DoorGroup doorGroup);

        void Update(DoorGroup doorGroup);

        void Delete(DoorGroup doorGroup);
    }
}
