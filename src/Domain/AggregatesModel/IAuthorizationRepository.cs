/*
 * Stores Authorization aggregates by Guid id. The tests call UnitOfWork.SaveEntitiesAsync after
 * Add, Update and Delete to write each change, and they expect Delete of an authorization never
 * stored to throw EntityNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.OSSSO.Domain.Common;

namespace Ixdalin.OSSSO.Domain.AggregatesModel
{
    public interface IAuthorizationRepository
    {
        IUnitOfWork UnitOfWork { get; }

        Task<List<Authorization>> QueryAsync(IEnumerable<Guid> ids, CancellationToken cancellationToken);

        Task<Authorization> FindAsync(Guid id, CancellationToken cancellationToken);

        Authorization Add(Authorization authorizationToAdd);

        void Update(Authorization authorizationToUpdate);

        void Delete(Authorization authorizationToDelete);
    }
}
