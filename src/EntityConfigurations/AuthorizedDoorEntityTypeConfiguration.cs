/*
 * Maps AuthorizedDoor entities to the authorizeddoors table in the context's default schema with
 * Id as primary key, leaving other columns to Entity Framework Core conventions.
 */
using Ixdalin.OSSSO.Domain.AggregatesModel;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Ixdalin.OSSSO.Infrastructure.EntityConfigurations
{
    class AuthorizedDoorEntityTypeConfiguration : IEntityTypeConfiguration<AuthorizedDoor>
    {
        public void Configure(EntityTypeBuilder<AuthorizedDoor> builder)
        {
            builder.ToTable("authorizeddoors", OssSoContext.DefaultSchema);
            builder.HasKey(ad => ad.Id);
        }
    }
}
