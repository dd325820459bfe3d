/*
 * Maps DoorGroup entities to the doorgroups table keyed by Id; their door memberships are
 * configured from the DoorGroupDoor side.
 */
using Ixdalin.OSSSO.Domain.AggregatesModel;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Ixdalin.OSSSO.Infrastructure.EntityConfigurations
{
    class DoorGroupEntityTypeConfiguration : IEntityTypeConfiguration<DoorGroup>
    {
        public void Configure(EntityTypeBuilder<DoorGroup> builder)
        {
            builder.ToTable("doorgroups", OssSoContext.DefaultSchema);
            builder.HasKey(g => g.Id);
        }
    }
}
