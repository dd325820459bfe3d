using System;
using System.Collections.Generic;

namespace Ixdalin.OSSSO.Domain.AggregatesModel
{
    public class ScheduleWeekModel
    {
        public Guid Id { get; set; }

        /// <summary>
        /// Required, so that a week model dropped from its schedule is deleted.
        /// </summary>
        public Guid ScheduleId { get; set; }

        public List<ScheduleTimePeriod> TimePeriods { get; set; } = new List<ScheduleTimePeriod>();
    }
}
