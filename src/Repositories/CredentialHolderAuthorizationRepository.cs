/*
 * Stores and loads credential holder authorizations through the OssSoContext, with each holder's
 * authorization assignments and their doors, door groups and schedules. Reads go through one
 * untracked query with includes, filtered by holder id, record id, authorization id or schedule
 * id. UpdateAsync loads the stored copy, detaches a copy of it, marks assignments as deleted or
 * added by comparing authorization ids, and then hands the incoming graph to Update. Nothing is
 * written here; callers commit through UnitOfWork, which is the same context.
 */
using Ixdalin.OSSSO.Domain.AggregatesModel;
using Ixdalin.OSSSO.Domain.Common;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Ixdalin.OSSSO.Infrastructure.Repositories
{
	public class CredentialHolderAuthorizationRepository : ICredentialHolderAuthorizationsRepository
	{
		private readonly OssSoContext _context;
		/// <summary>
		/// Throws at construction on a null context, so every later member can use it.
		/// </summary>
		public CredentialHolderAuthorizationRepository(OssSoContext context)
		{
			_context = context ?? throw new ArgumentNullException(nameof(context));
		}
		/// <summary>
		/// The context is the unit of work, so Add, UpdateAsync and Delete only take effect when
		/// the caller saves through it.
		/// </summary>
		public IUnitOfWork UnitOfWork => _context;
		/// <summary>
		/// Reads through this query are never tracked, so entities it returns can be handed back to
		/// Update without clashing with instances already held by the context. Identity resolution
		/// gives a door or schedule shared by two assignments one instance, so that handing it back
		/// does not attach the same key twice. The includes load
		/// each assignment's doors and door groups along with their schedules, week models and time
		/// periods.
		/// </summary>
		private IQueryable<CredentialHolderAuthorization> QueryableWithIncludes =>
		_context.CredentialHolderAuthorizations
				.AsNoTrackingWithIdentityResolution()
				.Include(ca => ca.AuthorizationAssignments)
					.ThenInclude(aa => aa.Authorization)
						.ThenInclude(x => x.Doors)
							.ThenInclude(x => x.Door)
				.Include(ca => ca.AuthorizationAssignments)
					.ThenInclude(aa => aa.Authorization)
						.ThenInclude(x => x.Doors)
							.ThenInclude(x => x.Schedule)
								.ThenInclude(x => x.WeekModels)
									.ThenInclude(x => x.TimePeriods)
				.Include(ca => ca.AuthorizationAssignments)
					.ThenInclude(aa => aa.Authorization)
						.ThenInclude(x => x.DoorGroups)
							.ThenInclude(x => x.DoorGroup)
				.Include(ca => ca.AuthorizationAssignments)
					.ThenInclude(aa => aa.Authorization)
						.ThenInclude(x => x.DoorGroups)
							.ThenInclude(x => x.Schedule)
								.ThenInclude(x => x.WeekModels)
									.ThenInclude(x => x.TimePeriods);

		/// <summary>
		/// A null id applies no filter, so the whole table comes back with its includes.
		/// </summary>
		public Task<List<CredentialHolderAuthorization>> QueryAsync(Guid? id, CancellationToken cancellationToken)
		{
			return FindCredentialHolderAuthorizationsAsync(null, id, cancellationToken);
		}

		/// <summary>
		/// Filters on the holder id, not on the record's own Guid; null for no match.
		/// </summary>
		public async Task<CredentialHolderAuthorization> FindAsync(string credentialHolderId, CancellationToken cancellationToken)
		{
			return (await FindCredentialHolderAuthorizationsAsync(credentialHolderId, null, cancellationToken)).FirstOrDefault();
		}

		public async Task<CredentialHolderAuthorization> FindAsync(Guid id, CancellationToken cancellationToken)
		{
			return (await FindCredentialHolderAuthorizationsAsync(null, id, cancellationToken)).FirstOrDefault();
		}

		public CredentialHolderAuthorization Add(CredentialHolderAuthorization authorization)
		{
			if (authorization == null)
			{
				throw new ArgumentNullException(nameof(authorization));
			}

			// Only starts tracking the entity as added; the insert happens at save.
			return _context.CredentialHolderAuthorizations.Add(authorization).Entity;
		}

		public async Task UpdateAsync(CredentialHolderAuthorization authorizationToUpdate, CancellationToken cancellationToken)
		{
			// Throws InvalidOperationException when the id is null or no stored record matches, so
			// an unknown record is never turned into an update.
			var existingAuthorization = await GetCredentialHolderAuthorizationByIdOrThrowAsync(authorizationToUpdate.Id, cancellationToken);

			// Loads a second copy of the stored record and sets its entry to Detached.
			await DetachCredentialHolderAuthorizationWithIdAsync(authorizationToUpdate.Id, cancellationToken);

			// Runs before Update so that removed and new assignments already carry their Deleted
			// or Added states.
			UpdateAuthorizationAssignments(authorizationToUpdate, existingAuthorization);

			_context.CredentialHolderAuthorizations.Update(authorizationToUpdate);
		}

		public void Delete(CredentialHolderAuthorization authorizationToDelete)
		{
			// Attaches the entity if it is untracked; the row is removed at save.
			_context.Entry(authorizationToDelete).State = EntityState.Deleted;
		}

		public async Task<bool> HasValidAuthorizationsAsync(CredentialHolderAuthorization authorizationToCheck, CancellationToken cancellationToken)
		{
			// Assignments with an empty authorization id are left out of the check.
			var authorizationIdsToCheck = authorizationToCheck.AuthorizationAssignments.Where(aa => aa.AuthorizationId != Guid.Empty).Select(aa => aa.AuthorizationId).ToList();
			// With ids A, A and B, where only A exists, the database counts one matching row, so a
			// repeated or missing id makes the result false.
			var authorizationCount = await _context.Authorizations.CountAsync(a => authorizationIdsToCheck.Contains(a.Id), cancellationToken);

			// An empty id list gives 0 == 0, so a holder with no assignments counts as valid.
			return authorizationCount == authorizationIdsToCheck.Count;
		}

		public Task<List<CredentialHolderAuthorization>> GetByAuthorizationIdAsync(Guid authorizationId, CancellationToken cancellationToken)
		{
			return QueryableWithIncludes
				.Where(x => x.AuthorizationAssignments.Any(assignment => assignment.AuthorizationId == authorizationId))
				.ToListAsync(cancellationToken);
		}

		/// <summary>
		/// Matches a holder if any assigned authorization uses the schedule on a door or on a door
		/// group.
		/// </summary>
		public Task<List<CredentialHolderAuthorization>> GetByScheduleIdAsync(Guid scheduleId, CancellationToken cancellationToken)
		{
			return QueryableWithIncludes
				.Where(x => x.AuthorizationAssignments.Any(assignment =>
					assignment.Authorization.Doors.Any(door => door.ScheduleId == scheduleId) ||
					assignment.Authorization.DoorGroups.Any(doorGroup => doorGroup.ScheduleId == scheduleId)))
				.ToListAsync(cancellationToken);
		}

		public async Task<bool> HasCredentialHolderIdAsync(string credentialHolderId, CancellationToken cancellationToken)
		{
			// Unlike the other reads, this one skips the includes; SingleOrDefaultAsync throws if
			// two rows share the holder id.
			var credentialHolderAuthorization = await _context.CredentialHolderAuthorizations.SingleOrDefaultAsync(ca => ca.CredentialHolderId == credentialHolderId, cancellationToken);
			return credentialHolderAuthorization != null;
		}

		public async Task<bool> HasCredentialHolderAuthorizationIdAsync(Guid authorizationId, CancellationToken cancellationToken)
		{
			var credentialHolderAuthorization = await FindAsync(authorizationId, cancellationToken);
			return credentialHolderAuthorization != null;
		}

		private Task<List<CredentialHolderAuthorization>> FindCredentialHolderAuthorizationsAsync(string credentialHolderId, Guid? credentialAuthorizationId, CancellationToken cancellationToken)
		{
			var queryWhere = QueryableWithIncludes;

			// The holder id wins when both filters are given; with neither, nothing is filtered.
			if (credentialHolderId != null)
			{
				queryWhere = queryWhere.Where(ca => ca.CredentialHolderId == credentialHolderId);
			}
			else if (credentialAuthorizationId.HasValue)
			{
				queryWhere = queryWhere.Where(ca => ca.Id == credentialAuthorizationId);
			}

			return queryWhere.ToListAsync(cancellationToken);
		}

		private async Task<CredentialHolderAuthorization> GetCredentialHolderAuthorizationByIdOrThrowAsync(Guid? credentialHolderAuthorizationId, CancellationToken cancellationToken)
		{
			if (!credentialHolderAuthorizationId.HasValue)
			{
				throw new ArgumentNullException(nameof(credentialHolderAuthorizationId));
			}

			// Goes through FindAsync, so the returned copy is untracked.
			var credentialHolderAuthorization = await FindAsync(credentialHolderAuthorizationId.Value, cancellationToken);

			return credentialHolderAuthorization ??
				throw new InvalidOperationException("The authorization couldn't be found in the DbContext.");
		}

		private async Task DetachCredentialHolderAuthorizationWithIdAsync(Guid? authorizationId, CancellationToken cancellationToken)
		{
			var existingAuthorization = await GetCredentialHolderAuthorizationByIdOrThrowAsync(authorizationId, cancellationToken);

			// The record fetched here is a fresh untracked instance, separate from the one
			// UpdateAsync holds.
			_context.Entry(existingAuthorization).State = EntityState.Detached;
		}

		/// <summary>
		/// Existing {A, B} and incoming {B, C}: A's assignment is marked Deleted, C's is marked
		/// Added, and B is left for the later Update call.
		/// </summary>
		private void UpdateAuthorizationAssignments(CredentialHolderAuthorization authorizationToUpdate, CredentialHolderAuthorization existingAuthorization)
		{
			// Assignments are matched only by authorization id, so one whose id stays the same but
			// whose other values change counts as neither removed nor added.
			var existingIdentifiers = existingAuthorization.AuthorizationAssignments.Select(a => a.AuthorizationId).ToList();
			var authorizationToUpdateIdentifiers = authorizationToUpdate.AuthorizationAssignments.Select(a => a.AuthorizationId).ToList();

			// Removed assignments
			foreach (var removedAssignment in existingAuthorization.AuthorizationAssignments)
			{
				if (!authorizationToUpdateIdentifiers.Contains(removedAssignment.AuthorizationId))
				{
					// Setting the state attaches the untracked assignment from the stored copy so
					// that it is deleted at save.
					_context.Entry(removedAssignment).State = EntityState.Deleted;
				}
			}

			// Newly added assignments
			foreach (var newAssignment in authorizationToUpdate.AuthorizationAssignments)
			{
				if (!existingIdentifiers.Contains(newAssignment.AuthorizationId))
				{
					_context.Entry(newAssignment).State = EntityState.Added;
				}
			}
		}
	}
}
