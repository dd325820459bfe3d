/*
 * Supplies the Entity Framework Core design-time tools with an OssSoContext built for a local SQL
 * Server database and a mediator that does nothing, because the context constructor rejects a null
 * mediator.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;

namespace Ixdalin.OSSSO.Infrastructure
{
    [ExcludeFromCodeCoverage]
    public class OssSoContextDesignFactory : IDesignTimeDbContextFactory<OssSoContext>
    {
        public OssSoContext CreateDbContext(string[] args)
        {
            var optionsBuilder = new DbContextOptionsBuilder<OssSoContext>();
            // The args from the tools are ignored. ConnectRetryCount=0 makes a failed connection
            // fail at once instead of retrying.
            optionsBuilder.UseSqlServer(@"Server=(localdb)\mssqllocaldb;Database=Ixdalin.OsssoDb;Trusted_Connection=True;ConnectRetryCount=0");

            return new OssSoContext(optionsBuilder.Options, new NullMediator());
        }

        private class NullMediator : IMediator
        {
            public Task Publish(object notification, CancellationToken cancellationToken = new CancellationToken())
            {
                return Task.CompletedTask;
            }

            public Task Publish<TNotification>(TNotification notification, CancellationToken cancellationToken = new CancellationToken())
                where TNotification : INotification
            {
                return Task.CompletedTask;
            }

            public Task<TResponse> Send<TResponse>(IRequest<TResponse> request, CancellationToken cancellationToken = new CancellationToken())
            {
                // For reference response types this yields null, and the Publish methods above
                // complete immediately with no other effect.
                return Task.FromResult(default(TResponse));
            }
        }
    }
}
