/*
 * Stores Updater records, which use int ids rather than Guids. QueryAsync takes a list of those
 * ids, and FindByIpEndPointAsync takes an IPEndPoint, the pair of address and port that an Updater
 * also holds.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.OSSSO.Domain.Common;

namespace Ixdalin.OSSSO.Domain.AggregatesModel
{
    public interface IUpdaterRepository
    {
        IUnitOfWork UnitOfWork { get; }

        Task<List<Updater>> QueryAsync(IList<int> ids, CancellationToken cancellationToken);

        Task<Updater> FindAsync(int id, CancellationToken cancellationToken);

        Task<Updater> FindByIpEndPointAsync(System.Net.IPEndPoint ipEndPoint, CancellationToken cancellationToken);

        Updater Add(Updater updater);

        void Update(Updater updater);

        void Delete(Updater updater);
    }
}
