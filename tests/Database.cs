using System;
using MediatR;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace Ixdalin.OSSSO.Infrastructure.Tests
{
    /// <summary>
    /// One in-memory SQLite database (standing in for SQL Server), kept open for the test; each
    /// context is a new unit of work on it, as the calling application makes one per request.
    /// </summary>
    public sealed class Database : IDisposable
    {
        private readonly SqliteConnection _connection = new SqliteConnection("DataSource=:memory:");

        public Database()
        {
            _connection.Open();
            using var context = NewContext();
            context.Database.EnsureCreated();
        }

        public OssSoContext NewContext(IMediator mediator = null)
        {
            var options = new DbContextOptionsBuilder<OssSoContext>().UseSqlite(_connection).Options;
            return new OssSoContext(options, mediator ?? new Mediator(new ServiceCollection().BuildServiceProvider().GetService));
        }

        /// <summary>
        /// Stores what a test starts from, in a context of its own.
        /// </summary>
        public void Store(params object[] entities)
        {
            using var context = NewContext();
            context.AddRange(entities);
            context.SaveChanges();
        }

        public void Dispose() => _connection.Dispose();
    }
}
