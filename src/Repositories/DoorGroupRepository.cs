/*
 * Reads and stages changes to door groups through an EF Core context that also serves as the unit
 * of work. Every Guid lookup goes through FindDoorGroupsAsync, which loads each group with its
 * site, its door links and the door behind each link. GetByDoorGroupIdAsync matches on the numeric
 * ids instead and loads no related data. Add, Update and Delete only change what the context
 * tracks, and nothing is written until the caller saves through UnitOfWork.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixdalin.OSSSO.Domain.Common;
using Ixdalin.OSSSO.Domain.AggregatesModel;
using Microsoft.EntityFrameworkCore;
using System.Threading;

namespace Ixdalin.OSSSO.Infrastructure.Repositories
{
    public class DoorGroupRepository : IDoorGroupRepository
    {
        private readonly OssSoContext _context;

        public DoorGroupRepository(OssSoContext context)
        {
            _context = context ?? throw new ArgumentNullException(nameof(context));
        }

        /// <summary>
        /// Exposes the same context, so callers can save everything staged by this repository in
        /// one step.
        /// </summary>
        public IUnitOfWork UnitOfWork => _context;

        public Task<List<DoorGroup>> QueryAsync(Guid? id, CancellationToken cancellationToken)
        {
            // A null id becomes an empty sequence, which FindDoorGroupsAsync treats as no filter,
            // so QueryAsync(null) returns every door group.
            IEnumerable<Guid> ids = id == null ? Enumerable.Empty<Guid>() : new[] { (Guid)id };
            return FindDoorGroupsAsync(ids, cancellationToken);
        }

        public Task<List<DoorGroup>> QueryAsync(IEnumerable<Guid> doorGroupIds, CancellationToken cancellationToken)
        {
            return FindDoorGroupsAsync(doorGroupIds, cancellationToken);
        }

        public async Task<DoorGroup> FindAsync(Guid id, CancellationToken cancellationToken)
        {
            var doorGroups = await FindDoorGroupsAsync(new[] { id }, cancellationToken);
            // The id is a key here, so the list holds at most one group; the result is null when
            // none matches.
            return doorGroups.FirstOrDefault();
        }

        public Task<DoorGroup> GetByDoorGroupIdAsync(int doorGroupId, int siteId,
            CancellationToken cancellationToken)
        {
            // Matches the group's numeric id within the site that has the given numeric id;
            // SingleOrDefaultAsync throws if more than one group matches.
            return _context.DoorGroups.SingleOrDefaultAsync(x => x.OssSoId == doorGroupId && x.Site.OssSoId == siteId, cancellationToken);
        }

        public DoorGroup Add(DoorGroup doorGroup)
        {
            if (doorGroup == null)
            {
                throw new ArgumentNullException(nameof(doorGroup));
            }
            return _context.DoorGroups.Add(doorGroup).Entity;
        }

        public void Update(DoorGroup doorGroup)
        {
            if (doorGroup == null)
            {
                throw new ArgumentNullException(nameof(doorGroup));
            }

            // The stored link rows are read from the database and marked deleted before the
            // incoming links are attached, so links the caller dropped are removed on save.
            var doorGroupDoors = _context.DoorGroupDoors.Where(ddg => ddg.DoorGroupId == doorGroup.Id).ToList();
            _context.DoorGroupDoors.RemoveRange(doorGroupDoors);

            // Keeps only the first link for each door; for example, links to doors A, B, A become
            // A, B.
            doorGroup.DoorGroupDoors = doorGroup.DoorGroupDoors.GroupBy(ddg => ddg.DoorId).Select(group => @group.First()).ToList();

            _context.DoorGroups.Update(doorGroup);
        }

        public void Delete(DoorGroup doorGroup)
        {
            if (doorGroup == null)
            {
                throw new ArgumentNullException(nameof(doorGroup));
            }
            _context.DoorGroups.Remove(doorGroup);
        }

        private async Task<List<DoorGroup>> FindDoorGroupsAsync(IEnumerable<Guid> ids, CancellationToken cancellationToken)
        {
            IQueryable<DoorGroup> query = _context.DoorGroups;
            var guids = ids as Guid[] ?? ids.ToArray();
            // An empty id list means no filter, so all groups are returned rather than none.
            if (guids.Any())
            {
                query = query.Where(x => guids.Contains(x.Id));
            }

            query = query
                .Include(doorGroup => doorGroup.Site)
                .Include(doorGroup => doorGroup.DoorGroupDoors)
                .ThenInclude(doorGroupDoor => doorGroupDoor.Door);
            return await query.ToListAsync(cancellationToken);
        }
    }
}
