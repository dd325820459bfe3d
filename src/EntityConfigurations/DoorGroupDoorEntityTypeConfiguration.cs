/*
 * Maps the many-to-many join between doors and door groups into the doorgroupdoors table, keyed by
 * the door and group id pair. Both relationships cascade, so deleting a door or a group also
 * deletes its join rows, and each side reaches the other through its DoorGroupDoors collection.
 */
using Ixdalin.OSSSO.Domain.AggregatesModel;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Ixdalin.OSSSO.Infrastructure.EntityConfigurations
{
    class DoorGroupDoorEntityTypeConfiguration : IEntityTypeConfiguration<DoorGroupDoor>
    {
        public void Configure(EntityTypeBuilder<DoorGroupDoor> builder)
        {
            builder.ToTable("doorgroupdoors", OssSoContext.DefaultSchema);
            // The key order is DoorId, then DoorGroupId, and a door can appear in a given group
            // only once.
            builder.HasKey(ddg => new { ddg.DoorId, ddg.DoorGroupId});

            // DoorGroupDoor to DoorGroup
            builder.HasOne(ddg => ddg.DoorGroup)
                .WithMany(dg => dg.DoorGroupDoors)
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired(false)
                .HasForeignKey(ddg => ddg.DoorGroupId);

            // DoorGroupDoor to Door
            builder.HasOne(ddg => ddg.Door)
                .WithMany(d => d.DoorGroupDoors)
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired(false)
                .HasForeignKey(ddg => ddg.DoorId);
        }
    }
}
