/*
 * Tests AuthorizationRepository on a test database, opening a new context for each step so that
 * each check reads what the previous step saved rather than tracked objects. The first test takes
 * one authorization through add, find, update and delete. It checks three things: find loads door
 * and door group links with their doors and schedules down to the time periods, an update that
 * drops a door link deletes that row, and deleting the authorization removes its door group links.
 * The second test expects an authorization that was never stored to throw EntityNotFoundException
 * on delete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixdalin.OSSSO.Domain.AggregatesModel;
using Ixdalin.OSSSO.Domain.Exceptions;
using Ixdalin.OSSSO.Infrastructure.Repositories;
using Xunit;

namespace Ixdalin.OSSSO.Infrastructure.Tests
{
    public class AuthorizationRepositoryTests
    {
        [Fact]
        public async Task Authorizations_AreAddedFoundUpdatedAndDeleted()
        {
            using var database = new Database();
            var site = new Site { Name = "North", OssSoId = 7 };
            var door = new Door { OssSoId = 1, Site = site };
            var doorGroup = new DoorGroup { OssSoId = 2, Site = site };
            var schedule = new Schedule { WeekModels = new List<ScheduleWeekModel> { new ScheduleWeekModel { TimePeriods = new List<ScheduleTimePeriod> { new ScheduleTimePeriod { To = TimeSpan.FromHours(1) } } } } };
            // The door, door group and schedule are stored before the authorization, so the
            // authorization can link to existing rows.
            database.Store(door, doorGroup, schedule);
            var authorization = new Authorization();
            using (var context = database.NewContext())
            {
                var repository = new AuthorizationRepository(context);
                // The door is fetched in this context so that it is attached as an existing row,
                // while the schedule is linked by id only, yet the find below still loads it.
                authorization.Doors.Add(new AuthorizedDoor { Door = context.Doors.Find(door.Id), ScheduleId = schedule.Id });
                authorization.DoorGroups.Add(new AuthorizedDoorGroup { DoorGroup = context.DoorGroups.Find(doorGroup.Id), ScheduleId = schedule.Id });
                repository.Add(authorization);
                await repository.UnitOfWork.SaveEntitiesAsync();
            }

            using (var context = database.NewContext())
            {
                var repository = new AuthorizationRepository(context);
                // With an empty id list, one authorization comes back: the only one stored.
                Assert.Single(await repository.QueryAsync(Array.Empty<Guid>(), default));
                var found = await repository.FindAsync(authorization.Id, default);
                var authorizedDoor = Assert.Single(found.Doors);
                Assert.Equal(1, authorizedDoor.Door.OssSoId);
                // One hour is the To of the single period stored, which shows the schedule's week
                // models and periods were loaded.
                Assert.Equal(TimeSpan.FromHours(1), authorizedDoor.Schedule.WeekModels[0].TimePeriods[0].To);
                Assert.Equal(2, Assert.Single(found.DoorGroups).DoorGroup.OssSoId);

                // The door link that the update drops is deleted; the door group link stays.
                found.Doors.Clear();
                repository.Update(found);
                await repository.UnitOfWork.SaveEntitiesAsync();
            }

            using (var context = database.NewContext())
            {
                var repository = new AuthorizationRepository(context);
                var updated = await repository.FindAsync(authorization.Id, default);
                Assert.Empty(updated.Doors);
                Assert.Single(updated.DoorGroups);
                // Checks the table itself, so the dropped link must be gone from the database, not
                // just from the list.
                Assert.Empty(context.AuthorizedDoors);

                repository.Delete(updated);
                await repository.UnitOfWork.SaveEntitiesAsync();
            }

            using (var context = database.NewContext())
            {
                Assert.Null(await new AuthorizationRepository(context).FindAsync(authorization.Id, default));
                // The door group link row is deleted together with its authorization.
                Assert.Empty(context.AuthorizedDoorGroups);
            }
        }

        [Fact]
        public void Delete_OfAnUnknownAuthorization_Throws()
        {
            using var database = new Database();
            using var context = database.NewContext();

            // The Guid is fresh, so no stored authorization has it.
            Assert.Throws<EntityNotFoundException>(() => new AuthorizationRepository(context).Delete(new Authorization { Id = Guid.NewGuid() }));
        }
    }
}
