using System;

namespace Ixdalin.OSSSO.Domain.AggregatesModel
{
    public class ScheduleTimePeriod
    {
        public Guid Id { get; set; }

        /// <summary>
        /// Required, so that a time period dropped from its week model is deleted.
        /// </summary>
        public Guid ScheduleWeekModelId { get; set; }

        public TimeSpan From { get; set; }

        public TimeSpan To { get; set; }
    }
}
