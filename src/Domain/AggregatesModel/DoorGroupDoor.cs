/*
 * Join row between one door and one door group, holding both ids and both navigations.
 */
using System;

namespace Ixdalin.OSSSO.Domain.AggregatesModel
{
    public class DoorGroupDoor
    {
        public Guid DoorId { get; set; }

        public Guid DoorGroupId { get; set; }

        public Door Door { get; set; }

        public DoorGroup DoorGroup { get; set; }
    }
}
