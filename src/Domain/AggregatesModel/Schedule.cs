/*
 * A Guid-keyed schedule made of week models, each of which lists its time periods.
 */
using System;
using System.Collections.Generic;

namespace Ixdalin.OSSSO.Domain.AggregatesModel
{
    public class Schedule
    {
        public Guid Id { get; set; }

        public List<ScheduleWeekModel> WeekModels { get; set; } = new List<ScheduleWeekModel>();
    }
}
