/*
 * A door numbered within its site. It derives from Entity, so it can carry domain events, and it
 * joins door groups through DoorGroupDoor rows.
 */
using System;
using System.Collections.Generic;
using Ixdalin.OSSSO.Domain.Common;

namespace Ixdalin.OSSSO.Domain.AggregatesModel
{
    public class Door : Entity
    {
        public Guid Id { get; set; }

        /// <summary>
        /// The door number within its site.
        /// </summary>
        public int OssSoId { get; set; }

        public Site Site { get; set; }

        public List<DoorGroupDoor> DoorGroupDoors { get; set; } = new List<DoorGroupDoor>();
    }
}
