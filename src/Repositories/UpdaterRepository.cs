/*
 * Gives access to updaters, which are keyed by integer ids rather than Guids, through the EF Core
 * context that doubles as the unit of work. Besides id lookups, it can find an updater by its
 * network endpoint. Add, Update and Delete only stage changes for a later save through UnitOfWork.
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
    public class UpdaterRepository : IUpdaterRepository
    {
        private readonly OssSoContext _context;

        public UpdaterRepository(OssSoContext context)
        {
            _context = context ?? throw new ArgumentNullException(nameof(context));
        }
        
        public Task<List<Updater>> QueryAsync(IList<int> ids, CancellationToken cancellationToken)
        {
            IQueryable<Updater> query = _context.Updaters;
            // A null list returns every updater, while an empty list returns none, since no id is
            // contained in it.
            if (ids != null)
                query = query.Where(updater => ids.Contains(updater.Id));

            return query.ToListAsync(cancellationToken);
        }

        public async Task<Updater> FindAsync(int id, CancellationToken cancellationToken)
        {
            // Uses FirstOrDefault rather than Single, so it returns null when the updater is
            // missing and does not throw on duplicates.
            return await _context.Updaters.FirstOrDefaultAsync(x => x.Id == id, cancellationToken);
        }

        public Task<Updater> FindByIpEndPointAsync(System.Net.IPEndPoint ipEndPoint, CancellationToken cancellationToken)
        {
            if (ipEndPoint == null)
            {
                throw new ArgumentNullException(nameof(ipEndPoint));
            }
            // Both the address and the port must match. If several updaters match, the first is
            // returned, and null is returned when none does.
            return _context.Updaters.FirstOrDefaultAsync(x => object.Equals(x.IPAddress, ipEndPoint.Address) && x.Port == ipEndPoint.Port, cancellationToken);
        }

        public Updater Add(Updater updater)
        {
            if (updater == null)
            {
                throw new ArgumentNullException(nameof(updater));
            }
            return _context.Updaters.Add(updater).Entity;
        }

        public void Update(Updater updater)
        {
            if (updater == null)
            {
                throw new ArgumentNullException(nameof(updater));
            }
            _context.Updaters.Update(updater);
        }

        public void Delete(Updater updater)
        {
            if (updater == null)
            {
                throw new ArgumentNullException(nameof(updater));
            }
            _context.Updaters.Remove(updater);
        }

        public IUnitOfWork UnitOfWork
        {
            get
            {
                // Returns the context itself, so callers can save the changes staged through this
                // repository.
                return _context;
            }
        }
    }
}
