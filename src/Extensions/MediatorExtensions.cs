using System.Collections.Generic;
using System.Threading.Tasks;
using MediatR;

namespace Ixdalin.OSSSO.Infrastructure.Extensions
{
    public static class MediatorExtensions
    {
        /// <summary>
        /// Publishes each of the events, one after the other.
        /// </summary>
        public static async Task PublishAsync(this IMediator mediator, IEnumerable<INotification> domainEvents)
        {
            foreach (var domainEvent in domainEvents)
            {
                await mediator.Publish(domainEvent);
            }
        }
    }
}
