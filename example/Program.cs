/*
 * Runs the library end to end in one process: a single open SQLite in-memory connection backs the
 * EF Core context, and MassTransit's in-memory bus carries card and licence requests to two local
 * consumers. Main builds the container and starts the bus. It then works through three scopes in
 * order: seed and read the site; store a door, schedule, authorization and holder assignment; read
 * them back through the card lookup, the holder repository and the licence provider. The holder id
 * and the card's code data tie the steps together, because the registered card carries both. The
 * bus is stopped last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixdalin.MessageBroker.Contracts.Payloads;
using Ixdalin.MessageBroker.Contracts.RequestResponse.Cards;
using Ixdalin.MessageBroker.Contracts.RequestResponse.Licenses;
using Ixdalin.OSSSO.Domain.AggregatesModel;
using Ixdalin.OSSSO.Domain.Services.Cards;
using Ixdalin.OSSSO.Domain.Services.Licenses;
using Ixdalin.OSSSO.Infrastructure;
using Ixdalin.OSSSO.Infrastructure.Repositories;
using Ixdalin.OSSSO.Infrastructure.Services;
using MassTransit;
using MediatR;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Stubs.Services;

namespace Example
{
    /// <summary>
    /// Joins the library as its calling application would: an in-memory SQLite database stands in
    /// for SQL Server, and MassTransit's in-memory bus carries the requests to the stand-in card
    /// and licence services.
    /// </summary>
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            // Shared by the registered card and the stored holder authorization, so the card found
            // in step 3 leads to the authorization stored in step 2.
            const string credentialHolderId = "holder-1";
            // The first argument, if any, sets the code data, and the same value goes into the
            // registered card and into the lookup, so CardService's equality match finds that
            // card. The card leaves CardState and CardType unset, so they hold their first
            // members, Active and Mifare.
            var codeData = args.Length > 0 ? args[0] : "04A1B2C3";

            // A SQLite in-memory database lasts only while a connection to it is open, so this one
            // connection stays open for the whole run and every context uses it. It is declared
            // first, so it is disposed after the provider.
            using var connection = new SqliteConnection("DataSource=:memory:");
            connection.Open();
            // Passing true validates scopes, so the scoped context and repositories can only be
            // resolved inside the scopes created below.
            await using var provider = new ServiceCollection()
                .AddLogging(logging => logging.AddSimpleConsole(console => console.SingleLine = true).SetMinimumLevel(LogLevel.Error).AddFilter("Ixdalin", LogLevel.Information))
                .AddSingleton<IMediator>(services => new Mediator(services.GetService))
                .AddDbContext<OssSoContext>(options => options.UseSqlite(connection))
                .AddScoped<ISiteRepository, SiteRepository>()
                .AddScoped<IDoorRepository, DoorRepository>()
                .AddScoped<IDoorGroupRepository, DoorGroupRepository>()
                .AddScoped<IScheduleRepository, ScheduleRepository>()
                .AddScoped<IAuthorizationRepository, AuthorizationRepository>()
                .AddScoped<ICredentialHolderAuthorizationsRepository, CredentialHolderAuthorizationRepository>()
                .AddScoped<IUpdaterRepository, UpdaterRepository>()
                .AddScoped<DatabaseSeeder>()
                .AddSingleton(new OssSoCard { CodeData = codeData, CredentialHolderId = credentialHolderId })
                .AddAutoMapper(configuration => configuration.AddProfile<CardProfile>())
                .AddMassTransit(bus =>
                {
                    // CardService takes IEnumerable<OssSoCard>, which the container fills with the
                    // one OssSoCard singleton registered above.
                    bus.AddConsumer<CardService>();
                    bus.AddConsumer<LicenseService>();
                    bus.AddRequestClient<IOssSoCardsRequest>();
                    bus.AddRequestClient<ILicenseRequest>();
                    // ConfigureEndpoints gives each registered consumer a receive endpoint on the
                    // in-memory transport, which is where the request clients send.
                    bus.UsingInMemory((context, configuration) => configuration.ConfigureEndpoints(context));
                })
                .AddScoped<ICardsProvider, CardsProvider>()
                .AddScoped<ILicenseProvider, LicenseProvider>()
                .BuildServiceProvider(true);

            var busControl = provider.GetRequiredService<IBusControl>();
            // Started before any request is sent, because the requests of steps 3 and 5 travel
            // over this bus.
            await busControl.StartAsync();

            // 1. Seeds the database when it holds no site.
            using (var scope = provider.CreateScope())
            {
                // The database is empty on each run, so the schema is created from the model here,
                // before the first query.
                scope.ServiceProvider.GetRequiredService<OssSoContext>().Database.EnsureCreated();
                var sites = scope.ServiceProvider.GetRequiredService<ISiteRepository>();
                // The seeder runs only when this query returns no sites.
                if ((await sites.QueryAsync(null, default)).Count == 0)
                {
                    await scope.ServiceProvider.GetRequiredService<DatabaseSeeder>().SeedDatabaseAsync(default);
                }

                // Site number 1 is expected to exist after seeding, and step 2 uses the same
                // number.
                var site = await sites.GetBySiteIdAsync(1, default);
                Console.WriteLine($"Site {site.OssSoId}: {site.Name}, {site.CardTechnologyDetails.Type}, cards valid {site.CardValidityHours} hours");
            }

            // 2. Stores a door, a schedule, an authorization for the door on the schedule, and assigns it to a holder.
            using (var scope = provider.CreateScope())
            {
                var services = scope.ServiceProvider;
                // The site is loaded through this scope's repository, so the door refers to the
                // site already stored rather than to a new one.
                var door = new Door { OssSoId = 1, Site = await services.GetRequiredService<ISiteRepository>().GetBySiteIdAsync(1, default) };
                services.GetRequiredService<IDoorRepository>().Add(door);
                // Printed below in TimeSpan's default format, as 08:00:00-17:00:00.
                var timePeriod = new ScheduleTimePeriod { From = TimeSpan.FromHours(8), To = TimeSpan.FromHours(17) };
                var schedule = new Schedule { WeekModels = new List<ScheduleWeekModel> { new ScheduleWeekModel { TimePeriods = new List<ScheduleTimePeriod> { timePeriod } } } };
                services.GetRequiredService<IScheduleRepository>().Add(schedule);
                // The link holds the door and schedule objects rather than their ids, so their
                // keys are filled in when they are saved.
                var authorization = new Authorization { Doors = new List<AuthorizedDoor> { new AuthorizedDoor { Door = door, Schedule = schedule } } };
                services.GetRequiredService<IAuthorizationRepository>().Add(authorization);
                var holderAuthorizations = services.GetRequiredService<ICredentialHolderAuthorizationsRepository>();
                holderAuthorizations.Add(new CredentialHolderAuthorization
                {
                    CredentialHolderId = credentialHolderId,
                    AuthorizationAssignments = new List<AuthorizationAssignment> { new AuthorizationAssignment { Authorization = authorization } }
                });
                // Only one save is made. The repositories were all resolved in this scope and so
                // get its one scoped OssSoContext, which means this call writes everything added
                // above.
                await holderAuthorizations.UnitOfWork.SaveEntitiesAsync();
                Console.WriteLine($"Stored door {door.OssSoId}, a schedule of {timePeriod.From}-{timePeriod.To}, authorization {authorization.Id} for {credentialHolderId}");
            }

            // A new scope gives a new context with nothing tracked, so the reads below come from
            // the database.
            using (var scope = provider.CreateScope())
            {
                var services = scope.ServiceProvider;

                // 3. Looks the card up by its code data through the card service.
                var card = await services.GetRequiredService<ICardsProvider>().GetCardByCodeDataAsync(codeData, default);
                Console.WriteLine($"Card {card.CodeData}: holder {card.CredentialHolderId}, {card.CardState}, {card.CardType}");

                // 4. Finds the holder's authorization by the card's holder id.
                var holderAuthorization = await services.GetRequiredService<ICredentialHolderAuthorizationsRepository>().FindAsync(card.CredentialHolderId, default);
                // Flattens the holder's authorizations into their door links and takes each door's
                // number. With the data from step 2 this prints 1.
                var doors = holderAuthorization.Authorizations.SelectMany(authorization => authorization.Doors).Select(door => door.Door.OssSoId);
                Console.WriteLine($"Holder {holderAuthorization.CredentialHolderId} may open doors: {string.Join(", ", doors)}");

                // 5. Asks for licence values; the licence service refuses.
                try
                {
                    // LicenseService answers with an empty response, and this call is expected to
                    // surface that as the KeyNotFoundException caught below.
                    await services.GetRequiredService<ILicenseProvider>().GetLicenseValuesAsync(new[] { "MaxNoOfLocks" }, default);
                }
                catch (KeyNotFoundException exception)
                {
                    Console.WriteLine($"Licence refused: {exception.Message}");
                }
            }

            // Stopped after the last request. The provider and then the connection are disposed as
            // Main returns.
            await busControl.StopAsync();
        }
    }
}
