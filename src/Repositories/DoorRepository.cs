/*
 * Gives access to doors through the EF Core context, which also acts as the unit of work. The
 * lookups differ in what they load. QueryAsync by optional id loads each door's site,
 * GetByDoorIdAsync loads the door's group links and their groups, and the other reads load the
 * door alone. Writes only stage changes for a later save through UnitOfWork.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.OSSSO.Domain.Common;
using Ixdalin.OSSSO.Domain.AggregatesModel;
using Microsoft.EntityFrameworkCore;

namespace Ixdalin.OSSSO.Infrastructure.Repositories
{
    public class DoorRepository : IDoorRepository
    {
        private readonly OssSoContext _context;

        public DoorRepository(OssSoContext context)
        {
            _context = context ?? throw new ArgumentNullException(nameof(context));
        }

        public IUnitOfWork UnitOfWork => _context;

        public Task<List<Door>> QueryAsync(Guid? id, CancellationToken cancellationToken)
        {
            IQueryable<Door> query = _context.Doors;
            if (id != null)
                query = query.Where(x => x.Id == id);
            query = query.Include(door => door.Site);
            return query.ToListAsync(cancellationToken);
        }


        public Task<Door> FindAsync(Guid id, CancellationToken cancellationToken)
        {
            return _context.Doors.SingleOrDefaultAsync(x => x.Id == id, cancellationToken);
        }

        public async Task<IReadOnlyList<Door>> QueryAsync(IEnumerable<Guid> ids, CancellationToken cancellationToken)
        {
            // Unlike the optional-id overload, an empty id list gives an empty result, since no
            // door id is contained in it.
            return await _context.Doors.Where(x => ids.Contains(x.Id)).ToListAsync(cancellationToken);
        }

        public Task<Door> GetByDoorIdAsync(int doorId, int siteId, CancellationToken cancellationToken)
        {
            // Matches the numeric door id within the site that has the given numeric id, and
            // throws if more than one door matches.
            return _context.Doors.Include(x => x.DoorGroupDoors)
                .ThenInclude(x => x.DoorGroup).SingleOrDefaultAsync(x => x.OssSoId == doorId && x.Site.OssSoId == siteId, cancellationToken);
        }

        public Door Add(Door door)
        {
            if (door == null)
            {
                throw new ArgumentNullException(nameof(door));
            }
            return _context.Doors.Add(door).Entity;
        }

        public void Update(Door door)
        {
            if (door == null)
            {
                throw new ArgumentNullException(nameof(door));
            }
            // DbSet.Update attaches the whole graph reachable from the door, not just the door
            // itself.
            _context.Doors.Update(door);
        }

        public void Delete(Door door)
        {
            if (door == null)
            {
                throw new ArgumentNullException(nameof(door));
            }
            _context.Doors.Remove(door);
        }

        public Task<int> GetNumberOfDoorsAsync(CancellationToken cancellationToken)
        {
            // Counts every stored door, with no filter.
            return _context.Doors.CountAsync(cancellationToken);
        }
    }
}
