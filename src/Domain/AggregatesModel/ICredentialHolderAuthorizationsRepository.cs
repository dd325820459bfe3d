/*
 * Stores CredentialHolderAuthorization records, found by their Guid id or by the holder's string
 * id, and answers queries across their assignments. The tests expect the following. FindAsync by
 * holder id returns null for an unknown holder and loads links with their doors, groups and
 * schedules. UpdateAsync adds and removes assignments by authorization id and throws
 * InvalidOperationException for a record never stored. GetByScheduleIdAsync returns one record per
 * holder. HasValidAuthorizationsAsync is false when an assignment names an unknown authorization.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.OSSSO.Domain.Common;

namespace Ixdalin.OSSSO.Domain.AggregatesModel
{
    public interface ICredentialHolderAuthorizationsRepository
    {
        IUnitOfWork UnitOfWork { get; }

        Task<List<CredentialHolderAuthorization>> QueryAsync(Guid? id, CancellationToken cancellationToken);

        Task<CredentialHolderAuthorization> FindAsync(string credentialHolderId, CancellationToken cancellationToken);

        Task<CredentialHolderAuthorization> FindAsync(Guid id, CancellationToken cancellationToken);

        CredentialHolderAuthorization Add(CredentialHolderAuthorization authorization);

        Task UpdateAsync(CredentialHolderAuthorization authorizationToUpdate, CancellationToken cancellationToken);

        void Delete(CredentialHolderAuthorization authorizationToDelete);

        Task<bool> HasValidAuthorizationsAsync(CredentialHolderAuthorization authorizationToCheck, CancellationToken cancellationToken);

        Task<List<CredentialHolderAuthorization>> GetByAuthorizationIdAsync(Guid authorizationId, CancellationToken cancellationToken);

        Task<List<CredentialHolderAuthorization>> GetByScheduleIdAsync(Guid scheduleId, CancellationToken cancellationToken);

        Task<bool> HasCredentialHolderIdAsync(string credentialHolderId, CancellationToken cancellationToken);

        Task<bool> HasCredentialHolderAuthorizationIdAsync(Guid authorizationId, CancellationToken cancellationToken);
    }
}
