/*
 * Maps ScheduleTimePeriod rows with Id as key and stores From and To as whole seconds. It also
 * sets every foreign key present on the entity's metadata at this point to cascade on delete.
 */
using Ixdalin.OSSSO.Domain.AggregatesModel;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using System;
using System.Linq;

namespace Ixdalin.OSSSO.Infrastructure.EntityConfigurations
{
    class ScheduleTimePeriodModelEntityTypeConfiguration : IEntityTypeConfiguration<ScheduleTimePeriod>
    {
        public void Configure(EntityTypeBuilder<ScheduleTimePeriod> builder)
        {
            builder.ToTable("scheduletimeperiods", OssSoContext.DefaultSchema);
            builder.HasKey(p => p.Id);

            // Stored as int seconds, so 08:30 is written as 30600 and reads back as 08:30:00; the
            // cast drops fractional seconds.
            builder.Property(d => d.From)
                .HasConversion(x => (int)x.TotalSeconds, x => TimeSpan.FromSeconds(x));
            builder.Property(d => d.To)
                .HasConversion(x => (int)x.TotalSeconds, x => TimeSpan.FromSeconds(x));

            // Only foreign keys that already exist on the metadata when Configure runs are
            // changed.
            builder.Metadata.GetForeignKeys().ToList().ForEach(foreignKey =>
            {
                foreignKey.DeleteBehavior = DeleteBehavior.Cascade;
            });
        }
    }
}
