/*
 * Maps Schedule entities to the schedules table in the context's default schema, keyed by Id,
 * leaving other properties and relationships to conventions.
 */
using Ixdalin.OSSSO.Domain.AggregatesModel;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Ixdalin.OSSSO.Infrastructure.EntityConfigurations
{
    class ScheduleEntityTypeConfiguration : IEntityTypeConfiguration<Schedule>
    {
        public void Configure(EntityTypeBuilder<Schedule> builder)
        {
            builder.ToTable("schedules", OssSoContext.DefaultSchema);
            builder.HasKey(s => s.Id);
        }
    }
}
