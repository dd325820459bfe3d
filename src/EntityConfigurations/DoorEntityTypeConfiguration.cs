/*
 * Maps Door entities to the doors table keyed by Id, and excludes DomainEvents so it gets no
 * column or relationship.
 */
using Ixdalin.OSSSO.Domain.AggregatesModel;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Ixdalin.OSSSO.Infrastructure.EntityConfigurations
{
    class DoorEntityTypeConfiguration : IEntityTypeConfiguration<Door>
    {
        public void Configure(EntityTypeBuilder<Door> builder)
        {
            builder.ToTable("doors", OssSoContext.DefaultSchema);
            builder.HasKey(d => d.Id);
            builder.Ignore(d => d.DomainEvents);
        }
    }
}
