/*
 * Persists schedules together with their nested week models and time periods through the EF Core
 * context. Reads go through FindSchedulesAsync, which always loads the week models and their time
 * periods. Update first compares the stored graph with the incoming one. It marks for deletion any
 * stored week model or time period whose Id no longer appears, then attaches the incoming graph.
 * As with the other writes, nothing reaches the database until the caller saves through
 * UnitOfWork.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Ixdalin.OSSSO.Domain.Common;
using Ixdalin.OSSSO.Domain.AggregatesModel;

namespace Ixdalin.OSSSO.Infrastructure.Repositories
{
    public class ScheduleRepository : IScheduleRepository
    {
        private readonly OssSoContext _context;

        public ScheduleRepository(OssSoContext context)
        {
            _context = context ?? throw new ArgumentNullException(nameof(context));
        }

        public IUnitOfWork UnitOfWork => _context;

        public Task<List<Schedule>> QueryAsync(IEnumerable<Guid> ids, CancellationToken cancellationToken)
        {
            return FindSchedulesAsync(ids, cancellationToken);
        }

        public async Task<Schedule> FindAsync(Guid id, CancellationToken cancellationToken)
        {
            var schedules = await FindSchedulesAsync(new[] { id }, cancellationToken);
            return schedules.FirstOrDefault();
        }

        public Schedule Add(Schedule schedule)
        {
            if (schedule == null)
            {
                throw new ArgumentNullException(nameof(schedule));
            }

            return _context.Schedules.Add(schedule).Entity;
        }

        public void Update(Schedule scheduleToUpdate)
        {
            // Must run before Update, because it loads and then detaches a stored copy that has
            // the same Id as scheduleToUpdate.
            RemoveDependentEntitiesIfNecessary(scheduleToUpdate);
            _context.Schedules.Update(scheduleToUpdate);
        }

        public void Delete(Schedule schedule)
        {
            if (schedule == null)
            {
                throw new ArgumentNullException(nameof(schedule));
            }

            _context.Schedules.Remove(schedule);
        }

        public Task<int> CountAsync(CancellationToken cancellationToken)
        {
            return _context.Schedules.CountAsync(cancellationToken);
        }

        private async Task<List<Schedule>> FindSchedulesAsync(IEnumerable<Guid> ids, CancellationToken cancellationToken)
        {
            IQueryable<Schedule> query = _context.Schedules;

            var guids = ids as Guid[] ?? ids.ToArray();
            // An empty id list means no filter, so all schedules are returned.
            if (guids.Length != 0)
            {
                query = query.Where(x => guids.Contains(x.Id));
            }
            query = query
                .Include(schedule => schedule.WeekModels)
                .ThenInclude(weekModel => weekModel.TimePeriods);
            return await query.ToListAsync(cancellationToken);
        }

        private void RemoveDependentEntitiesIfNecessary(Schedule scheduleToUpdate)
        {
            if (scheduleToUpdate == null)
            {
                throw new ArgumentNullException(nameof(scheduleToUpdate));
            }

            // remove if necessary
            var currSchedule = _context.Schedules
                .Include(schedule => schedule.WeekModels)
                .ThenInclude(weekModel => weekModel.TimePeriods)
                .FirstOrDefault(schedule => schedule.Id == scheduleToUpdate.Id);
            if (currSchedule == null)
            {
                // No stored schedule exists, so there is nothing to remove, and Update carries on
                // with the incoming graph.
                return;
            }

            // Only the root entry is detached, so attaching scheduleToUpdate with the same key
            // does not collide. The loaded week models and periods stay tracked, which lets them
            // be marked deleted below.
            _context.Entry(currSchedule).State = EntityState.Detached;

            RemoveWeekModels(currSchedule, scheduleToUpdate);
        }

        private void RemoveWeekModels(Schedule currSchedule, Schedule scheduleToUpdate)
        {
            foreach (var currWeekModel in currSchedule.WeekModels)
            {
                // remove week model if not in updated schedule
                var newWeekModel = scheduleToUpdate.WeekModels.Find(weekModel => weekModel.Id == currWeekModel.Id);
                if (newWeekModel == null)
                {
                    // Matching is by Id only. For example, stored week models 1 and 2 against
                    // incoming 2 and 3 deletes 1, compares the periods of 2, and leaves 3 for
                    // Update to attach.
                    _context.ScheduleWeekModels.Remove(currWeekModel);
                    continue;
                }

                RemoveTimePeriods(currWeekModel, newWeekModel);
            }
        }

        private void RemoveTimePeriods(ScheduleWeekModel currWeekModel, ScheduleWeekModel newWeekModel)
        {
            foreach (var currTimePeriod in currWeekModel.TimePeriods)
            {
                // remove time period if not in new week model
                var newWeekModelTimePeriod = newWeekModel.TimePeriods.Find(timePeriod => timePeriod.Id == currTimePeriod.Id);
                if (newWeekModelTimePeriod == null)
                {
                    // Stored periods whose Id is absent from the incoming week model are deleted;
                    // incoming periods with new Ids are not touched here.
                    _context.ScheduleTimePeriods.Remove(currTimePeriod);
                }
            }
        }
    }
}
