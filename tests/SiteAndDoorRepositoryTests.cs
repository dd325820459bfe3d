/*
 * Runs the site and door repositories through add, query, update and delete, with a fresh
 * in-memory database per test and a new context for each step, so each check reads stored rows.
 * The site test updates from a new object carrying only the key and checks that card technology
 * data left out of it is kept. The door test stores a door with the same number in another site,
 * which shows that lookups use the door number and the site number together. It also checks that
 * deleting a door removes its group links.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixdalin.OSSSO.Domain.AggregatesModel;
using Ixdalin.OSSSO.Infrastructure.Repositories;
using Xunit;

namespace Ixdalin.OSSSO.Infrastructure.Tests
{
    public class SiteAndDoorRepositoryTests
    {
        [Fact]
        public async Task Sites_AreAddedFoundUpdatedAndDeleted()
        {
            using var database = new Database();
            // The site starts with Mifare details and 12 validity hours. The later update changes
            // the hours to 6 but hands in no card technology.
            var site = new Site { Name = "North", OssSoId = 7, CardTechnologyDetails = CardTechnologyDetails.CreateMifareDetails(), CardValidityHours = 12 };
            using (var context = database.NewContext())
            {
                var repository = new SiteRepository(context);
                repository.Add(site);
                await repository.UnitOfWork.SaveEntitiesAsync();
            }

            using (var context = database.NewContext())
            {
                var repository = new SiteRepository(context);
                Assert.Equal("North", (await repository.FindAsync(site.Id, default)).Name);
                // A null key returns every site and a given key narrows to that one; with one site
                // stored, both give a single result.
                Assert.Single(await repository.QueryAsync(null, default));
                Assert.Single(await repository.QueryAsync(site.Id, default));
            }

            using (var context = database.NewContext())
            {
                var repository = new SiteRepository(context);
                // The site alone is updated: the card technology, not handed in, stays as stored.
                repository.Update(new Site { Id = site.Id, Name = "South", OssSoId = 7, CardValidityHours = 6 });
                await repository.UnitOfWork.SaveEntitiesAsync();
            }

            using (var context = database.NewContext())
            {
                var repository = new SiteRepository(context);
                var stored = await repository.GetBySiteIdAsync(7, default);
                // Name and hours come from the update, while the card technology type is still the
                // stored Mifare.
                Assert.Equal(("South", 6, CardTechnologyType.Mifare), (stored.Name, stored.CardValidityHours, stored.CardTechnologyDetails.Type));
                repository.Delete(stored);
                await repository.UnitOfWork.SaveEntitiesAsync();
            }

            using (var context = database.NewContext())
            {
                Assert.Empty(await new SiteRepository(context).QueryAsync(null, default));
            }
        }

        [Fact]
        public async Task Doors_AreAddedFoundUpdatedCountedAndDeleted()
        {
            using var database = new Database();
            var site = new Site { Name = "North", OssSoId = 7 };
            var otherSite = new Site { Name = "South", OssSoId = 8 };
            // The other site, number 8, already has a door number 3. The new door below also gets
            // number 3, but in site 7.
            database.Store(site, otherSite, new Door { OssSoId = 3, Site = otherSite });
            var door = new Door { OssSoId = 3 };
            using (var context = database.NewContext())
            {
                var repository = new DoorRepository(context);
                // The site is loaded by this context, so it is already tracked and adding the door
                // does not insert it again.
                door.Site = await new SiteRepository(context).FindAsync(site.Id, default);
                repository.Add(door);
                // The link points to the new door object, which has no saved key yet. Saving both
                // in one unit of work lets the link pick up the door's key.
                context.DoorGroups.Add(new DoorGroup { OssSoId = 1, Site = door.Site, DoorGroupDoors = new List<DoorGroupDoor> { new DoorGroupDoor { Door = door } } });
                await repository.UnitOfWork.SaveEntitiesAsync();
            }

            using (var context = database.NewContext())
            {
                var repository = new DoorRepository(context);
                // Both stored doors are counted, across the two sites.
                Assert.Equal(2, await repository.GetNumberOfDoorsAsync(default));
                // Queried by one key, the door comes back with its site loaded, here site number
                // 7.
                Assert.Equal(7, (await repository.QueryAsync(door.Id, default))[0].Site.OssSoId);
                Assert.Single(await repository.QueryAsync(new[] { door.Id }, default));
                // An empty key list returns no doors.
                Assert.Empty(await repository.QueryAsync(Array.Empty<Guid>(), default));

                // Door number 3 exists in both sites: the site number tells them apart.
                var found = await repository.GetByDoorIdAsync(3, 7, default);
                Assert.Equal(door.Id, found.Id);
                // The door's group links load with it, each with its group.
                Assert.Equal(1, Assert.Single(found.DoorGroupDoors).DoorGroup.OssSoId);

                found.OssSoId = 4;
                repository.Update(found);
                await repository.UnitOfWork.SaveEntitiesAsync();
            }

            using (var context = database.NewContext())
            {
                var repository = new DoorRepository(context);
                var updated = await repository.FindAsync(door.Id, default);
                Assert.Equal(4, updated.OssSoId);
                // Deleting the door also removes its link to the group, as the last check
                // confirms.
                repository.Delete(updated);
                await repository.UnitOfWork.SaveEntitiesAsync();
            }

            using (var context = database.NewContext())
            {
                // FindAsync gives null for a key that is no longer stored.
                Assert.Null(await new DoorRepository(context).FindAsync(door.Id, default));
                Assert.Empty(context.DoorGroupDoors);
            }
        }
    }
}
