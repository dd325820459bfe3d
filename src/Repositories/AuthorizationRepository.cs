/*
 * Stores and loads Authorization aggregates through an EF Core context that also serves as the
 * unit of work. Reads load each authorization with its authorized doors and door groups, their
 * schedules, week models and time periods, and the door or door group each one points to. Update
 * and Delete look up the tracked copy by Id and detach it so the given instance can be attached in
 * its place. Update also removes child doors and door groups that the incoming instance no longer
 * lists. No method saves; changes stay pending in the context.
 */
using Ixdalin.OSSSO.Domain.AggregatesModel;
using Ixdalin.OSSSO.Domain.Common;
using Ixdalin.OSSSO.Domain.Exceptions;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Ixdalin.OSSSO.Infrastructure.Repositories
{
    public class AuthorizationRepository : IAuthorizationRepository
    {
        private readonly OssSoContext _context;

        public AuthorizationRepository(OssSoContext context)
        {
            _context = context ?? throw new ArgumentNullException(nameof(context));
        }

        /// <summary>
        /// The context itself is the unit of work, so committing happens on the same context that
        /// staged these changes.
        /// </summary>
        public IUnitOfWork UnitOfWork => _context;

        public Task<List<Authorization>> QueryAsync(IEnumerable<Guid> ids, CancellationToken cancellationToken)
        {
            return FindAuthorizationsAsync(ids, cancellationToken);
        }

        public async Task<Authorization> FindAsync(Guid id, CancellationToken cancellationToken)
        {
            var authorizations = await FindAuthorizationsAsync(new[] { id }, cancellationToken);

            // Yields null when no authorization has this id.
            return authorizations.FirstOrDefault();
        }

        private async Task<List<Authorization>> FindAuthorizationsAsync(IEnumerable<Guid> ids, CancellationToken cancellationToken)
        {
            var query = _context.Authorizations.AsQueryable();

            // Enumerates the ids only once; an array passed in is used as is.
            var identifiers = ids as Guid[] ?? ids.ToArray();
            // An empty id list applies no filter, so QueryAsync with no ids returns every
            // authorization.
            if (identifiers.Any())
            {
                query = query.Where(x => identifiers.Contains(x.Id));
            }

            // Doors and DoorGroups are each included twice because one ThenInclude chain follows a
            // single path; the second chain loads the referenced door or door group.
            query = query.Include(authorization => authorization.Doors)
                .ThenInclude(door => door.Schedule)
                .ThenInclude(x => x.WeekModels)
                .ThenInclude(x => x.TimePeriods)
                .Include(authorization => authorization.Doors)
                .ThenInclude(door => door.Door)
                .Include(authorization => authorization.DoorGroups)
                .ThenInclude(doorGroup => doorGroup.Schedule)
                .ThenInclude(x => x.WeekModels)
                .ThenInclude(x => x.TimePeriods)
                .Include(authorization => authorization.DoorGroups)
                .ThenInclude(x => x.DoorGroup);

            return await query.ToListAsync(cancellationToken);
        }

        public Authorization Add(Authorization authorizationToAdd)
        {
            if (authorizationToAdd == null)
            {
                throw new ArgumentNullException(nameof(authorizationToAdd));
            }

            return _context.Authorizations.Add(authorizationToAdd).Entity;
        }

        public void Update(Authorization authorizationToUpdate)
        {
            var existingAuthorization = GetExistingAuthorizationOrThrow(authorizationToUpdate);

            // Children are marked deleted while the existing graph is still tracked. For example,
            // if the stored authorization has doors A and B and the incoming one lists only A, B
            // is removed.
            RemoveDoors(authorizationToUpdate, existingAuthorization);
            RemoveDoorGroups(authorizationToUpdate, existingAuthorization);

            // EF Core rejects tracking two instances with the same key, so the old root is
            // detached before the incoming one is attached.
            DetachExistingAuthorization(existingAuthorization);

            _context.Authorizations.Update(authorizationToUpdate);
        }

        public void Delete(Authorization authorizationToDelete)
        {
            // Throws EntityNotFoundException when no stored authorization has this id.
            DetachExistingAuthorization(authorizationToDelete);

            _context.Authorizations.Remove(authorizationToDelete);
        }

        private void DetachExistingAuthorization(Authorization authorization)
        {
            var previousAuthorization = GetExistingAuthorizationOrThrow(authorization);

            _context.Entry(previousAuthorization).State = EntityState.Detached;
        }

        private Authorization GetExistingAuthorizationOrThrow(Authorization authorizationToUpdate)
        {
            if (authorizationToUpdate == null)
            {
                throw new ArgumentNullException(nameof(authorizationToUpdate));
            }

            // If an instance with this key is already tracked, EF Core returns that tracked
            // instance rather than a new one.
            var existingAuthorization = _context.Authorizations.FirstOrDefault(a => a.Id == authorizationToUpdate.Id);

            return existingAuthorization ?? throw new EntityNotFoundException("The authorization couldn't be found in the DbContext.");
        }

        private void RemoveDoors(Authorization authorizationToUpdate, Authorization existingAuthorization)
        {
            foreach (var door in existingAuthorization.Doors)
            {
                // Matching is by Id alone; other property values are not compared.
                if (!authorizationToUpdate.Doors.Exists(a => a.Id == door.Id))
                {
                    _context.AuthorizedDoors.Remove(door);
                }
            }
        }

        private void RemoveDoorGroups(Authorization authorizationToUpdate, Authorization existingAuthorization)
        {
            foreach (var doorGroup in existingAuthorization.DoorGroups)
            {
                if (!authorizationToUpdate.DoorGroups.Exists(a => a.Id == doorGroup.Id))
                {
                    _context.AuthorizedDoorGroups.Remove(doorGroup);
                }
            }
        }
    }
}
