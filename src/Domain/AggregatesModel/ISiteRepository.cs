/*
 * Stores Site records, found by Guid id or by site number. Program calls QueryAsync with null,
 * seeds the database when the result is empty, then loads site number 1.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.OSSSO.Domain.Common;

namespace Ixdalin.OSSSO.Domain.AggregatesModel
{
    public interface ISiteRepository
    {
        IUnitOfWork UnitOfWork { get; }

        Task<List<Site>> QueryAsync(Guid? id, CancellationToken cancellationToken);

        Task<Site> FindAsync(Guid id, CancellationToken cancellationToken);

        Task<Site> GetBySiteIdAsync(int siteId, CancellationToken cancellationToken);

        Site Add(Site site);

        void Update(Site site);

        void Delete(Site site);
    }
}
