using System;
using System.Collections.Generic;

namespace Ixdalin.OSSSO.Domain.AggregatesModel
{
    public class DoorGroup
    {
        public Guid Id { get; set; }

        /// <summary>
        /// The door group number within its site.
        /// </summary>
        public int OssSoId { get; set; }

        public Site Site { get; set; }

        public List<DoorGroupDoor> DoorGroupDoors { get; set; } = new List<DoorGroupDoor>();
    }
}
