/*
 * Runs the updater repository through add, query, update and delete, with a fresh context per step
 * so each check reads stored rows. Two updaters share the loopback address on different ports, so
 * a lookup by endpoint must match address and port together. Updater keys are integers, as the key
 * lists passed to QueryAsync show.
 */
using System.Net;
using System.Threading.Tasks;
using Ixdalin.OSSSO.Domain.AggregatesModel;
using Ixdalin.OSSSO.Infrastructure.Repositories;
using Xunit;

namespace Ixdalin.OSSSO.Infrastructure.Tests
{
    public class UpdaterRepositoryTests
    {
        [Fact]
        public async Task Updaters_AreAddedFoundByEndPointUpdatedAndDeleted()
        {
            using var database = new Database();
            var first = new Updater { Name = "Hall", SecureChannelKey = "k1", IPAddress = IPAddress.Loopback, Port = 4000 };
            var second = new Updater { Name = "Gate", SecureChannelKey = "k2", IPAddress = IPAddress.Loopback, Port = 4001 };
            using (var context = database.NewContext())
            {
                var repository = new UpdaterRepository(context);
                repository.Add(first);
                repository.Add(second);
                await repository.UnitOfWork.SaveEntitiesAsync();
            }

            using (var context = database.NewContext())
            {
                var repository = new UpdaterRepository(context);
                // A null key list returns both updaters, while the empty list on the next line
                // returns none.
                Assert.Equal(2, (await repository.QueryAsync(null, default)).Count);
                Assert.Empty(await repository.QueryAsync(new int[0], default));
                Assert.Single(await repository.QueryAsync(new[] { second.Id }, default));
                Assert.Equal(first.Id, (await repository.FindAsync(first.Id, default)).Id);

                // One address, two ports: the port tells them apart.
                var found = await repository.FindByIpEndPointAsync(new IPEndPoint(IPAddress.Loopback, 4001), default);
                Assert.Equal("Gate", found.Name);
                // The same address with an unused port gives null.
                Assert.Null(await repository.FindByIpEndPointAsync(new IPEndPoint(IPAddress.Loopback, 4002), default));

                found.IsInitialized = true;
                // ::1 is the IPv6 loopback. The lookup after the save uses IPAddress.IPv6Loopback
                // and finds the updater at its new address, with its initialized flag kept.
                found.IPAddress = IPAddress.Parse("::1");
                repository.Update(found);
                await repository.UnitOfWork.SaveEntitiesAsync();
            }

            using (var context = database.NewContext())
            {
                var repository = new UpdaterRepository(context);
                var updated = await repository.FindByIpEndPointAsync(new IPEndPoint(IPAddress.IPv6Loopback, 4001), default);
                Assert.True(updated.IsInitialized);
                repository.Delete(updated);
                await repository.UnitOfWork.SaveEntitiesAsync();
            }

            using (var context = database.NewContext())
            {
                // Only Gate was deleted, so Hall is the one updater left.
                Assert.Equal("Hall", Assert.Single(await new UpdaterRepository(context).QueryAsync(null, default)).Name);
            }
        }
    }
}
