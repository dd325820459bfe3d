/*
 * Tests CredentialHolderAuthorizationRepository over three stored authorizations, all on one
 * schedule: one with a door link, one with a door link and a door group link, and one with only a
 * door group link. xUnit builds a new instance for each test, so each test gets its own Database,
 * with the authorizations stored by the constructor. StoreAsync assigns authorizations to a holder
 * by id alone and saves. Each test then reads and writes through new contexts, covering find with
 * all links loaded, the query methods, updates to assignments, deletion, and refusal of unknown
 * ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixdalin.OSSSO.Domain.AggregatesModel;
using Ixdalin.OSSSO.Infrastructure.Repositories;
using Xunit;

namespace Ixdalin.OSSSO.Infrastructure.Tests
{
    public class CredentialHolderAuthorizationRepositoryTests
    {
        private readonly Database _database = new Database();
        /// <summary>
        /// Its one period ends at two hours, the value the find test checks to show that periods
        /// are loaded.
        /// </summary>
        private readonly Schedule _schedule = new Schedule { WeekModels = new List<ScheduleWeekModel> { new ScheduleWeekModel { TimePeriods = new List<ScheduleTimePeriod> { new ScheduleTimePeriod { To = TimeSpan.FromHours(2) } } } } };
        private readonly Authorization _doorAuthorization = new Authorization();
        private readonly Authorization _doorAndGroupAuthorization = new Authorization();
        /// <summary>
        /// No test assigns this one through StoreAsync, so queries by its id find no holder.
        /// </summary>
        private readonly Authorization _groupAuthorization = new Authorization();

        public CredentialHolderAuthorizationRepositoryTests()
        {
            // The first two authorizations share a door and a schedule.
            var site = new Site { Name = "North", OssSoId = 7 };
            var door = new Door { OssSoId = 1, Site = site };
            var doorGroup = new DoorGroup { OssSoId = 2, Site = site };
            _doorAuthorization.Doors.Add(new AuthorizedDoor { Door = door, Schedule = _schedule });
            _doorAndGroupAuthorization.Doors.Add(new AuthorizedDoor { Door = door, Schedule = _schedule });
            _doorAndGroupAuthorization.DoorGroups.Add(new AuthorizedDoorGroup { DoorGroup = doorGroup, Schedule = _schedule });
            _groupAuthorization.DoorGroups.Add(new AuthorizedDoorGroup { DoorGroup = doorGroup, Schedule = _schedule });
            // The door, door group, site and schedule are passed only through the authorizations'
            // links. The find test reads them back, so they are stored along with the
            // authorizations.
            _database.Store(_doorAuthorization, _doorAndGroupAuthorization, _groupAuthorization);
        }

        [Fact]
        public async Task CredentialHolderAuthorizations_AreAddedFoundQueriedAndDeleted()
        {
            // Assigns the first two authorizations to holder-1.
            var holderAuthorization = await StoreAsync("holder-1", _doorAuthorization, _doorAndGroupAuthorization);

            using (var context = _database.NewContext())
            {
                var repository = new CredentialHolderAuthorizationRepository(context);
                var found = await repository.FindAsync("holder-1", default);
                // Two assignments, one for each authorization stored for the holder.
                Assert.Equal(2, found.AuthorizationAssignments.Count);
                // The door authorization's single link resolves to door 1 on the schedule whose
                // period ends at two hours.
                var doorLink = found.Authorizations.Single(authorization => authorization.Id == _doorAuthorization.Id).Doors.Single();
                Assert.Equal((1, TimeSpan.FromHours(2)), (doorLink.Door.OssSoId, doorLink.Schedule.WeekModels[0].TimePeriods[0].To));
                var groupLink = found.Authorizations.Single(authorization => authorization.Id == _doorAndGroupAuthorization.Id).DoorGroups.Single();
                // The door group link resolves to group 2 on the shared schedule.
                Assert.Equal((2, _schedule.Id), (groupLink.DoorGroup.OssSoId, groupLink.Schedule.Id));

                Assert.Equal("holder-1", (await repository.FindAsync(holderAuthorization.Id, default)).CredentialHolderId);
                // Only one holder record exists, so the query with null returns one.
                Assert.Single(await repository.QueryAsync(null, default));
                // The door-and-group authorization is assigned only to holder-1, giving one
                // record. The group-only authorization is assigned to nobody, giving none.
                Assert.Single(await repository.GetByAuthorizationIdAsync(_doorAndGroupAuthorization.Id, default));
                Assert.Empty(await repository.GetByAuthorizationIdAsync(_groupAuthorization.Id, default));
                // Both assigned authorizations use the same schedule, yet one holder record comes
                // back, not one per link.
                Assert.Single(await repository.GetByScheduleIdAsync(_schedule.Id, default));
                Assert.True(await repository.HasCredentialHolderIdAsync("holder-1", default));
                Assert.False(await repository.HasCredentialHolderIdAsync("holder-2", default));
                Assert.True(await repository.HasCredentialHolderAuthorizationIdAsync(holderAuthorization.Id, default));
                // Both assignments name authorizations that are stored.
                Assert.True(await repository.HasValidAuthorizationsAsync(found, default));
            }

            using (var context = _database.NewContext())
            {
                var repository = new CredentialHolderAuthorizationRepository(context);
                // The record is loaded in this context before it is deleted.
                repository.Delete(await repository.FindAsync(holderAuthorization.Id, default));
                await repository.UnitOfWork.SaveEntitiesAsync();
            }

            using (var context = _database.NewContext())
            {
                Assert.Null(await new CredentialHolderAuthorizationRepository(context).FindAsync("holder-1", default));
                // The assignment rows are removed together with their holder record.
                Assert.Empty(context.AuthorizationAssignments);
            }
        }

        [Fact]
        public async Task UpdateAsync_OfWhatFindAsyncReturned_AddsAndRemovesAssignmentsByAuthorizationId()
        {
            await StoreAsync("holder-1", _doorAuthorization, _doorAndGroupAuthorization);

            using (var context = _database.NewContext())
            {
                var repository = new CredentialHolderAuthorizationRepository(context);
                var found = await repository.FindAsync("holder-1", default);
                // Drops the door authorization and adds the group authorization by id alone, with
                // no Authorization object, so the update has to work from the ids.
                found.AuthorizationAssignments.RemoveAll(assignment => assignment.AuthorizationId == _doorAuthorization.Id);
                found.AuthorizationAssignments.Add(new AuthorizationAssignment { AuthorizationId = _groupAuthorization.Id });
                await repository.UpdateAsync(found, default);
                await repository.UnitOfWork.SaveEntitiesAsync();
            }

            using (var context = _database.NewContext())
            {
                var updated = await new CredentialHolderAuthorizationRepository(context).FindAsync("holder-1", default);
                // Both sides are sorted, so the check ignores the order the assignments come back
                // in. The door-and-group assignment was kept and the group assignment was added.
                Assert.Equal(
                    new[] { _doorAndGroupAuthorization.Id, _groupAuthorization.Id }.OrderBy(id => id),
                    updated.AuthorizationAssignments.Select(assignment => assignment.AuthorizationId).OrderBy(id => id));
            }
        }

        [Fact]
        public async Task UnknownIds_AreRefused()
        {
            using var context = _database.NewContext();
            var repository = new CredentialHolderAuthorizationRepository(context);
            // A fresh Guid and a holder id that was never stored, so nothing stored matches this
            // record.
            var unknown = new CredentialHolderAuthorization { Id = Guid.NewGuid(), CredentialHolderId = "holder-9" };

            await Assert.ThrowsAsync<InvalidOperationException>(() => repository.UpdateAsync(unknown, default));

            unknown.AuthorizationAssignments.Add(new AuthorizationAssignment { AuthorizationId = _groupAuthorization.Id });
            unknown.AuthorizationAssignments.Add(new AuthorizationAssignment { AuthorizationId = Guid.NewGuid() });
            // One assignment names a stored authorization and one an unknown id, and the check is
            // expected to be false.
            Assert.False(await repository.HasValidAuthorizationsAsync(unknown, default));
        }

        /// <summary>
        /// Saves a new holder record with one assignment per authorization, set by id only. It
        /// returns the record so that tests can use the Id it has after saving.
        /// </summary>
        private async Task<CredentialHolderAuthorization> StoreAsync(string credentialHolderId, params Authorization[] authorizations)
        {
            using var context = _database.NewContext();
            var repository = new CredentialHolderAuthorizationRepository(context);
            var holderAuthorization = new CredentialHolderAuthorization { CredentialHolderId = credentialHolderId };
            holderAuthorization.AuthorizationAssignments.AddRange(authorizations.Select(authorization => new AuthorizationAssignment { AuthorizationId = authorization.Id }));
            repository.Add(holderAuthorization);
            await repository.UnitOfWork.SaveEntitiesAsync();
            return holderAuthorization;
        }
    }
}
