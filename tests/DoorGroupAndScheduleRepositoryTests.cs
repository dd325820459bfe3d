/*
 * Runs the door group and schedule repositories through add, query, update and delete, with one
 * in-memory database per test and a fresh context for each step, so every check reads saved rows.
 * Each update is made twice: once on an entity loaded and tracked by the context, once on a new
 * entity that carries only a stored key. Both must replace child collections rather than add to
 * them. A third test checks how time periods round-trip through the store.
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
    public class DoorGroupAndScheduleRepositoryTests
    {
        [Fact]
        public async Task DoorGroups_AreAddedFoundUpdatedAndDeleted()
        {
            using var database = new Database();
            var site = new Site { Name = "North", OssSoId = 7 };
            // Both doors share one site instance, so storing them saves a single site row, which
            // the group below then points to.
            Door doorA = new Door { OssSoId = 1, Site = site }, doorB = new Door { OssSoId = 2, Site = site };
            // Once stored, the doors carry the generated keys that the link built on the next line
            // refers to.
            database.Store(doorA, doorB);
            var doorGroup = new DoorGroup { OssSoId = 5, Site = site, DoorGroupDoors = new List<DoorGroupDoor> { new DoorGroupDoor { DoorId = doorA.Id } } };
            using (var context = database.NewContext())
            {
                var repository = new DoorGroupRepository(context);
                // The site was saved through another context. Attaching it marks it unchanged;
                // without that, adding the group would also mark the site as new and insert it a
                // second time.
                context.Attach(site);
                repository.Add(doorGroup);
                await repository.UnitOfWork.SaveEntitiesAsync();
            }

            using (var context = database.NewContext())
            {
                var repository = new DoorGroupRepository(context);
                // With a null filter the query is not narrowed, so the one stored group comes
                // back.
                Assert.Single(await repository.QueryAsync((Guid?)null, default));
                Assert.Single(await repository.QueryAsync(new[] { doorGroup.Id }, default));
                // The lookup uses group number 5 within site number 7, both numbers set on the
                // stored entities rather than keys.
                Assert.Equal(5, (await repository.GetByDoorGroupIdAsync(5, 7, default)).OssSoId);
                var found = await repository.FindAsync(doorGroup.Id, default);
                Assert.Equal(7, found.Site.OssSoId);
                // The link's door loads together with the group, so its door number 1 is readable
                // without another query.
                Assert.Equal(1, Assert.Single(found.DoorGroupDoors).Door.OssSoId);

                // The passed links, named by their door alone, replace the stored ones, one per door.
                found.DoorGroupDoors = new List<DoorGroupDoor>
                {
                    new DoorGroupDoor { DoorId = doorA.Id }, new DoorGroupDoor { DoorId = doorB.Id }, new DoorGroupDoor { DoorId = doorB.Id }
                };
                // Three links go in, two of them to door B. The check after the save expects door
                // numbers 1 and 2 only, so the duplicate collapses and the stored link to door A
                // is not doubled.
                repository.Update(found);
                await repository.UnitOfWork.SaveEntitiesAsync();
            }

            using (var context = database.NewContext())
            {
                var repository = new DoorGroupRepository(context);
                var updated = await repository.FindAsync(doorGroup.Id, default);
                // Sorting the door numbers makes the comparison independent of the order in which
                // the links are loaded.
                Assert.Equal(new[] { 1, 2 }, updated.DoorGroupDoors.Select(link => link.Door.OssSoId).OrderBy(number => number));
            }

            using (var context = database.NewContext())
            {
                // A group handed in from outside the context: its links replace the stored ones as well.
                var repository = new DoorGroupRepository(context);
                // This group is new to the context and carries only the stored key and a link to
                // door B. After the save only that link may remain, so the stored link to door A
                // must be removed, not kept beside it.
                repository.Update(new DoorGroup { Id = doorGroup.Id, OssSoId = 5, Site = site, DoorGroupDoors = new List<DoorGroupDoor> { new DoorGroupDoor { DoorId = doorB.Id } } });
                await repository.UnitOfWork.SaveEntitiesAsync();
            }

            using (var context = database.NewContext())
            {
                var repository = new DoorGroupRepository(context);
                var updated = await repository.FindAsync(doorGroup.Id, default);
                // One link is left, to door number 2, which confirms the replacement from the
                // detached update.
                Assert.Equal(2, Assert.Single(updated.DoorGroupDoors).Door.OssSoId);
                repository.Delete(updated);
                await repository.UnitOfWork.SaveEntitiesAsync();
            }

            using (var context = database.NewContext())
            {
                Assert.Empty(await new DoorGroupRepository(context).QueryAsync(Array.Empty<Guid>(), default));
                // Deleting the group removes its links too.
                Assert.Empty(context.DoorGroupDoors);
                // Both doors remain: only the group and its links are gone.
                Assert.Equal(2, context.Doors.Count());
            }
        }

        [Fact]
        public async Task Schedules_AreAddedFoundUpdatedCountedAndDeleted()
        {
            using var database = new Database();
            // Two week models hold three periods in all: 8 to 12 and 13 to 17 in the first, 9 to
            // 10 in the second.
            var schedule = new Schedule
            {
                WeekModels = new List<ScheduleWeekModel>
                {
                    new ScheduleWeekModel { TimePeriods = new List<ScheduleTimePeriod> { Period(8, 12), Period(13, 17) } },
                    new ScheduleWeekModel { TimePeriods = new List<ScheduleTimePeriod> { Period(9, 10) } }
                }
            };
            using (var context = database.NewContext())
            {
                var repository = new ScheduleRepository(context);
                repository.Add(schedule);
                await repository.UnitOfWork.SaveEntitiesAsync();
            }

            using (var context = database.NewContext())
            {
                var repository = new ScheduleRepository(context);
                Assert.Equal(1, await repository.CountAsync(default));
                // Even with an empty key list the stored schedule comes back, so for this
                // repository an empty list does not narrow the query.
                Assert.Single(await repository.QueryAsync(Array.Empty<Guid>(), default));
                var found = await repository.FindAsync(schedule.Id, default);
                // The sum is 2 + 1 = 3 across both week models, so the whole graph down to the
                // periods loads with the schedule.
                Assert.Equal(3, found.WeekModels.Sum(weekModel => weekModel.TimePeriods.Count));

                // Drops the second week model and the first model's afternoon, shortens its morning.
                var kept = found.WeekModels.Single(weekModel => weekModel.Id == schedule.WeekModels[0].Id);
                found.WeekModels.RemoveAll(weekModel => weekModel != kept);
                // This removes the 13 to 17 period, leaving 8 to 12, which the next line shortens
                // to 8 to 11.
                kept.TimePeriods.RemoveAll(period => period.From.Hours == 13);
                kept.TimePeriods[0].To = TimeSpan.FromHours(11);
                repository.Update(found);
                await repository.UnitOfWork.SaveEntitiesAsync();
            }

            using (var context = database.NewContext())
            {
                var repository = new ScheduleRepository(context);
                var updated = await repository.FindAsync(schedule.Id, default);
                Assert.Equal(TimeSpan.FromHours(11), Assert.Single(Assert.Single(updated.WeekModels).TimePeriods).To);
                // The dropped rows are deleted, not left behind.
                Assert.Equal(1, context.ScheduleWeekModels.Count());
                // One period is left: the 9 to 10 period went with its week model, and the 13 to
                // 17 period was removed on its own.
                Assert.Equal(1, context.ScheduleTimePeriods.Count());
            }

            using (var context = database.NewContext())
            {
                // A schedule handed in from outside the context: the stored period it drops is deleted too.
                var repository = new ScheduleRepository(context);
                // The detached schedule keeps the first week model by key but lists no periods in
                // it, so the stored 8 to 11 period must go.
                repository.Update(new Schedule { Id = schedule.Id, WeekModels = new List<ScheduleWeekModel> { new ScheduleWeekModel { Id = schedule.WeekModels[0].Id } } });
                await repository.UnitOfWork.SaveEntitiesAsync();
            }

            using (var context = database.NewContext())
            {
                var repository = new ScheduleRepository(context);
                var updated = await repository.FindAsync(schedule.Id, default);
                Assert.Empty(Assert.Single(updated.WeekModels).TimePeriods);
                // At this point the schedule holds one week model and no periods.
                repository.Delete(updated);
                await repository.UnitOfWork.SaveEntitiesAsync();
            }

            using (var context = database.NewContext())
            {
                // Once the schedule is deleted, the count drops to 0.
                Assert.Equal(0, await new ScheduleRepository(context).CountAsync(default));
                Assert.Empty(context.ScheduleTimePeriods);
            }
        }

        [Fact]
        public async Task TimePeriods_AreStoredAsWholeSeconds()
        {
            using var database = new Database();
            // From is 8:30 plus 900 milliseconds. To is exactly 24 hours, the end of a day.
            var period = new ScheduleTimePeriod { From = new TimeSpan(0, 8, 30, 0, 900), To = TimeSpan.FromHours(24) };
            database.Store(new Schedule { WeekModels = new List<ScheduleWeekModel> { new ScheduleWeekModel { TimePeriods = new List<ScheduleTimePeriod> { period } } } });

            using var context = database.NewContext();
            var stored = context.ScheduleTimePeriods.Single();
            // The 900 milliseconds are dropped, giving exactly 8:30:00, and 24 hours comes back as
            // 24 hours rather than wrapping to zero.
            Assert.Equal((new TimeSpan(8, 30, 0), TimeSpan.FromHours(24)), (stored.From, stored.To));
        }

        /// <summary>
        /// Builds a period on whole hours, from fromHour to toHour, for the schedule graphs above.
        /// </summary>
        private static ScheduleTimePeriod Period(int fromHour, int toHour)
        {
            return new ScheduleTimePeriod { From = TimeSpan.FromHours(fromHour), To = TimeSpan.FromHours(toHour) };
        }
    }
}
