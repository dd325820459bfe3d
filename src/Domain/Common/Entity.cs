using System.Collections.Generic;
using MediatR;

namespace Ixdalin.OSSSO.Domain.Common
{
    /// <summary>
    /// Base of the entities that raise domain events; the unit of work publishes them after a save.
    /// </summary>
    public abstract class Entity
    {
        private readonly List<INotification> _domainEvents = new List<INotification>();

        public IReadOnlyCollection<INotification> DomainEvents => _domainEvents.AsReadOnly();

        public void AddDomainEvent(INotification domainEvent)
        {
            _domainEvents.Add(domainEvent);
        }

        public void ClearDomainEvents()
        {
            _domainEvents.Clear();
        }
    }
}
