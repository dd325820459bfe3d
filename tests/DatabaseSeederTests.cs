/*
 * Runs the seeder against a fresh in-memory database, then reads the result back through the site
 * repository in a second context. The check therefore sees only what the seeding saved, not what
 * its own context still tracks.
 */
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.OSSSO.Domain.AggregatesModel;
using Ixdalin.OSSSO.Infrastructure.Repositories;
using Ixdalin.OSSSO.Infrastructure.Services;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace Ixdalin.OSSSO.Infrastructure.Tests
{
    public class DatabaseSeederTests
    {
        [Fact]
        public async Task SeedDatabaseAsync_StoresTheDefaultSite()
        {
            using var database = new Database();
            using (var context = database.NewContext())
            {
                await new DatabaseSeeder(context, NullLogger<DatabaseSeeder>.Instance).SeedDatabaseAsync(CancellationToken.None);
            }

            using var readContext = database.NewContext();
            // The site is looked up by its site number 1, not by its key. A null result would fail
            // on the next line's property access rather than on an assertion.
            var site = await new SiteRepository(readContext).GetBySiteIdAsync(1, CancellationToken.None);

            Assert.Equal("Default Site", site.Name);
            Assert.Equal(CardTechnologyType.Mifare, site.CardTechnologyDetails.Type);
            Assert.Equal(24, site.CardValidityHours);
        }
    }
}
