/*
 * Checks how the context publishes domain events through MediatR when it saves, and how it dumps
 * its tracked entries. Each test gets its own in-memory database holding one site and one door,
 * stored in the constructor. It also gets a mediator whose only handler records what it receives,
 * so the assertions can count the published events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.OSSSO.Domain.AggregatesModel;
using Ixdalin.OSSSO.Infrastructure.Repositories;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Ixdalin.OSSSO.Infrastructure.Tests
{
    public class OssSoContextTests
    {
        private readonly Database _database = new Database();
        private readonly Site _site = new Site { Name = "North", OssSoId = 1 };
        private readonly Door _door;
        private readonly Handler _handler = new Handler();
        private readonly IMediator _mediator;

        public OssSoContextTests()
        {
            _door = new Door { OssSoId = 1, Site = _site };
            _database.Store(_door);
            // The handler is registered as an existing instance. The test therefore holds the same
            // object the mediator calls and can read its Received list.
            _mediator = new Mediator(new ServiceCollection().AddSingleton<INotificationHandler<DoorChanged>>(_handler).BuildServiceProvider().GetService);
        }

        [Fact]
        public async Task SaveEntitiesAsync_PublishesTheRaisedEventsOnce_ThenClearsThem()
        {
            using var context = _database.NewContext(_mediator);
            var repository = new DoorRepository(context);
            var door = await repository.FindAsync(_door.Id, default);
            var doorChanged = new DoorChanged();
            door.AddDomainEvent(doorChanged);
            door.OssSoId = 2;
            repository.Update(door);

            await repository.UnitOfWork.SaveEntitiesAsync();

            // Exactly one event reaches the handler, and it is the very instance that was raised.
            Assert.Same(doorChanged, Assert.Single(_handler.Received));
            // After publishing, the entity's event list is emptied, so a later save cannot publish
            // the same event again.
            Assert.Empty(door.DomainEvents);
        }

        [Fact]
        public async Task SaveEntitiesAsync_PublishesNothing_WhenTheSaveFails()
        {
            using var context = _database.NewContext(_mediator);
            // This second site reuses the stored site's number, and the test expects the save to
            // throw DbUpdateException.
            var site = new Site { Name = "Second", OssSoId = _site.OssSoId };
            site.AddDomainEvent(new DoorChanged());
            new SiteRepository(context).Add(site);

            await Assert.ThrowsAsync<DbUpdateException>(() => context.SaveEntitiesAsync());

            // The failed save published none of the site's raised events.
            Assert.Empty(_handler.Received);
        }

        [Fact]
        public void DumpEntries_WritesEachTrackedEntry()
        {
            using var context = _database.NewContext();
            var site = context.Sites.Find(_site.Id);
            site.Name = "South";
            // One modified entry and one added entry, so the dump has both states to show.
            context.Doors.Add(new Door { OssSoId = 2, Site = site });
            var output = new StringWriter();
            var console = Console.Out;
            // DumpEntries writes to the console, so the output is captured in a string. The
            // finally block restores the console even if the call throws.
            Console.SetOut(output);
            try
            {
                context.DumpEntries();
            }
            finally
            {
                Console.SetOut(console);
            }

            // Each entry is written as its entity type name followed by its state.
            Assert.Contains("Site: Modified", output.ToString());
            Assert.Contains("Door: Added", output.ToString());
        }

        public class DoorChanged : INotification
        {
        }

        /// <summary>
        /// Collects every DoorChanged notification it handles, in the order received.
        /// </summary>
        private class Handler : INotificationHandler<DoorChanged>
        {
            public List<DoorChanged> Received { get; } = new List<DoorChanged>();

            public Task Handle(DoorChanged notification, CancellationToken cancellationToken)
            {
                Received.Add(notification);
                return Task.CompletedTask;
            }
        }
    }
}
