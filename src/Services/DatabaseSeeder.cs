/*
 * Inserts one default Site with Mifare card details and 24 card validity hours.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.OSSSO.Domain.AggregatesModel;
using Ixdalin.OSSSO.Domain.Services.Cards;
using Microsoft.Extensions.Logging;

namespace Ixdalin.OSSSO.Infrastructure.Services
{
    public class DatabaseSeeder
    {
        private readonly OssSoContext _dbContext;
        private readonly ILogger<DatabaseSeeder> _logger;

        public DatabaseSeeder(OssSoContext dbContext, ILogger<DatabaseSeeder> logger)
        {
            _dbContext = dbContext ?? throw new ArgumentNullException(nameof(dbContext));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public async Task SeedDatabaseAsync(CancellationToken cancellationToken)
        {
            // The method does not check for existing rows itself, so each call adds one more Site.
            _logger.LogInformation("No data found in database. Seeding database...");

            var site = new Site
            {
                Name = "Default Site",
                OssSoId = 1,
                CardTechnologyDetails = CardTechnologyDetails.CreateMifareDetails(),
                CardValidityHours = 24
            };

            _dbContext.AddRange(site);

            // Saves through SaveChangesAsync rather than SaveEntitiesAsync, so no domain events
            // are collected, published or cleared here.
            await _dbContext.SaveChangesAsync(cancellationToken);
        }
    }
}
