using System;

namespace Ixdalin.OSSSO.Domain.AggregatesModel
{
    public class AuthorizedDoor
    {
        public Guid Id { get; set; }

        /// <summary>
        /// Required, so that a link dropped from its authorization is deleted.
        /// </summary>
        public Guid AuthorizationId { get; set; }

        public Door Door { get; set; }

        public Schedule Schedule { get; set; }

        public Guid ScheduleId { get; set; }
    }
}
