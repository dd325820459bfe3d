/*
 * Groups door links and door group links, each with its own schedule, under one Guid id. Both
 * lists start empty.
 */
using System;
using System.Collections.Generic;

namespace Ixdalin.OSSSO.Domain.AggregatesModel
{
    public class Authorization
    {
        public Guid Id { get; set; }

        public List<AuthorizedDoor> Doors { get; set; } = new List<AuthorizedDoor>();

        public List<AuthorizedDoorGroup> DoorGroups { get; set; } = new List<AuthorizedDoorGroup>();
    }
}
