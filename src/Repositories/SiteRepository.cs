/*
 * Reads sites and stages writes to them through the EF Core context, which also acts as the unit
 * of work. Sites are looked up by Guid or by their numeric id, with no related data loaded. Writes
 * take effect only when the caller saves through UnitOfWork.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.OSSSO.Domain.Common;
using Ixdalin.OSSSO.Domain.AggregatesModel;
using Microsoft.EntityFrameworkCore;

namespace Ixdalin.OSSSO.Infrastructure.Repositories
{
    public class SiteRepository : ISiteRepository
    {
        private readonly OssSoContext _context;

        public SiteRepository(OssSoContext context)
        {
            _context = context ?? throw new ArgumentNullException(nameof(context));
        }

        public IUnitOfWork UnitOfWork => _context;

        public Task<List<Site>> QueryAsync(Guid? id, CancellationToken cancellationToken)
        {
            IQueryable<Site> query = _context.Sites;
            if (id != null)
                query = query.Where(x => x.Id == id);

            return query.ToListAsync(cancellationToken);
        }

        public Task<Site> FindAsync(Guid id, CancellationToken cancellationToken)
        {
            return _context.Sites.SingleOrDefaultAsync(x => x.Id == id, cancellationToken);
        }

        public Task<Site> GetBySiteIdAsync(int siteId, CancellationToken cancellationToken)
        {
            // Throws if more than one site has this numeric id.
            return _context.Sites.SingleOrDefaultAsync(x => x.OssSoId == siteId, cancellationToken);
        }

        public Site Add(Site site)
        {
            if (site == null)
            {
                throw new ArgumentNullException(nameof(site));
            }

            return _context.Sites.Add(site).Entity;
        }

        public void Update(Site site)
        {
            if (site == null)
            {
                throw new ArgumentNullException(nameof(site));
            }

            // Setting the entry's state marks only the site itself as modified, unlike
            // DbSet.Update, which also walks the related entities.
            _context.Entry(site).State = EntityState.Modified;
        }

        public void Delete(Site site)
        {
            if (site == null)
            {
                throw new ArgumentNullException(nameof(site));
            }

            _context.Sites.Remove(site);
        }
    }
}
