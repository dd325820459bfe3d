/*
 * Entity Framework Core database context for the site, door, schedule and authorization entities,
 * which also serves as the unit of work. OnModelCreating applies a separate configuration class
 * for each entity type. SaveEntitiesAsync gathers domain events from tracked entities, saves,
 * hands the events to the injected mediator and then clears them from the entities, whether or not
 * the save succeeded. DumpEntries prints change-tracker states to the console for inspection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.OSSSO.Domain.AggregatesModel;
using Ixdalin.OSSSO.Domain.Common;
using Ixdalin.OSSSO.Infrastructure.EntityConfigurations;
using Ixdalin.OSSSO.Infrastructure.Extensions;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace Ixdalin.OSSSO.Infrastructure
{
    public class OssSoContext : DbContext, IUnitOfWork
    {
        public const string DefaultSchema = "ossso";

        private readonly IMediator _mediator;

        public OssSoContext(DbContextOptions<OssSoContext> options, IMediator mediator)
                : base(options)
        {
            // Null is rejected here because SaveEntitiesAsync publishes through this mediator on
            // every save.
            _mediator = mediator ?? throw new ArgumentNullException(nameof(mediator));
        }

        public virtual DbSet<Authorization> Authorizations { get; set; }

        public virtual DbSet<AuthorizationAssignment> AuthorizationAssignments { get; set; }

        public virtual DbSet<AuthorizedDoor> AuthorizedDoors { get; set; }

        public virtual DbSet<AuthorizedDoorGroup> AuthorizedDoorGroups { get; set; }

        public virtual DbSet<CredentialHolderAuthorization> CredentialHolderAuthorizations { get; set; }

        public virtual DbSet<Updater> Updaters { get; set; }

        public virtual DbSet<Door> Doors { get; set; }

        public virtual DbSet<DoorGroup> DoorGroups { get; set; }

        public virtual DbSet<DoorGroupDoor> DoorGroupDoors { get; set; }

        public virtual DbSet<Schedule> Schedules { get; set; }

        public virtual DbSet<ScheduleWeekModel> ScheduleWeekModels { get; set; }

        public virtual DbSet<ScheduleTimePeriod> ScheduleTimePeriods { get; set; }

        public virtual DbSet<Site> Sites { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Entity Type Configurations
            modelBuilder.ApplyConfiguration(new SiteEntityTypeConfiguration());
            modelBuilder.ApplyConfiguration(new AuthorizationEntityTypeConfiguration());
            modelBuilder.ApplyConfiguration(new AuthorizationAssignmentEntityTypeConfiguration());
            modelBuilder.ApplyConfiguration(new AuthorizedDoorGroupEntityTypeConfiguration());
            modelBuilder.ApplyConfiguration(new CredentialHolderAuthorizationEntityTypeConfiguration());
            modelBuilder.ApplyConfiguration(new DoorGroupEntityTypeConfiguration());
            modelBuilder.ApplyConfiguration(new DoorEntityTypeConfiguration());
            modelBuilder.ApplyConfiguration(new DoorGroupDoorEntityTypeConfiguration());
            modelBuilder.ApplyConfiguration(new AuthorizedDoorEntityTypeConfiguration());
            modelBuilder.ApplyConfiguration(new UpdaterEntityTypeConfiguration());
            modelBuilder.ApplyConfiguration(new ScheduleEntityTypeConfiguration());
            modelBuilder.ApplyConfiguration(new ScheduleWeekModelEntityTypeConfiguration());
            modelBuilder.ApplyConfiguration(new ScheduleTimePeriodModelEntityTypeConfiguration());
        }

        /// <summary>
        /// Saves the changes in the database context asynchronously
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task SaveEntitiesAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            // If saving or publishing throws, the finally block still clears the events, so a
            // later call will not publish them. Example: one entity with two events and another
            // with one give a list of three; a save exception leaves all three unpublished and
            // cleared.
            try
            {
                // Note: Entities passed to PublishEventsThroughEventBusAsync needs to be count before save changes was called
                IList<INotification> domainEvents = CollectDomainEvents(this);

                // Passing true accepts all tracked changes once the database write succeeds, so
                // the entries become Unchanged.
                await SaveChangesAsync(true, cancellationToken);

                // Dispatch domain events only if save was successful
                await _mediator.PublishAsync(domainEvents);
            }
            finally
            {
                ClearDomainEvents(this);
            }
        }

        /// <summary>
        /// Returns a materialized list of every domain event held by tracked Entity instances,
        /// skipping those whose event collection is null or empty. ToList fixes the list before the
        /// save runs. Example: entities with two, one and zero events give three events in tracker
        /// order.
        /// </summary>
        private static IList<INotification> CollectDomainEvents(DbContext context)
        {
            // Get all domain entities
            var domainEntities = context
                    .ChangeTracker
                    .Entries<Entity>()
                    .Where(e => e.Entity.DomainEvents != null && e.Entity.DomainEvents.Any());

            // Project a single list of events by flattening each list
            return domainEntities.SelectMany(x => x.Entity.DomainEvents).ToList();
        }

        private static void ClearDomainEvents(DbContext context)
        {
            var domainEntities = context.ChangeTracker.Entries<Entity>().Where(e => e.Entity.DomainEvents != null && e.Entity.DomainEvents.Any());
            // ToList supplies the ForEach and fixes the set of entities before each one's events
            // are cleared.
            domainEntities.ToList().ForEach(entity => entity.Entity.ClearDomainEvents());
        }

        public void DumpEntries()
        {
            // Detects pending property edits first, so the printed states include changes the
            // tracker has not yet picked up.
            ChangeTracker.DetectChanges();

            // With nothing tracked, the method returns without writing any output.
            if (ChangeTracker.Entries().Count() == 0)
            {
                return;
            }

            foreach (var entry in ChangeTracker.Entries())
            {
                // Writes one line per entry, such as "Site: Added".
                Console.WriteLine($"{entry.Entity.GetType().Name}: {entry.State}");
            }
        }
    }
}
