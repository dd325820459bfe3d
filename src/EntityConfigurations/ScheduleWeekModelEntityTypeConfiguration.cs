/*
 * Maps ScheduleWeekModel rows to scheduleweekmodels keyed by Id. It then sets each foreign key
 * already on the entity's metadata to cascade, so deleting a referenced principal also removes the
 * dependent week models.
 */
using Ixdalin.OSSSO.Domain.AggregatesModel;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using System.Linq;

namespace Ixdalin.OSSSO.Infrastructure.EntityConfigurations
{
    class ScheduleWeekModelEntityTypeConfiguration : IEntityTypeConfiguration<ScheduleWeekModel>
    {
        public void Configure(EntityTypeBuilder<ScheduleWeekModel> builder)
        {
            builder.ToTable("scheduleweekmodels", OssSoContext.DefaultSchema);
            builder.HasKey(schedule => schedule.Id);
            // Foreign keys added to the model after this runs keep their default delete behavior.
            builder.Metadata.GetForeignKeys().ToList().ForEach(foreignKey =>
            {
                foreignKey.DeleteBehavior = DeleteBehavior.Cascade;
            });
        }
    }
}
