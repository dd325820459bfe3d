/*
 * Maps AuthorizedDoorGroup entities to the authorizeddoorgroups table in the context's default
 * schema with Id as primary key, leaving other properties and relationships to conventions.
 */
using Ixdalin.OSSSO.Domain.AggregatesModel;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Ixdalin.OSSSO.Infrastructure.EntityConfigurations
{
    class AuthorizedDoorGroupEntityTypeConfiguration : IEntityTypeConfiguration<AuthorizedDoorGroup>
    {
        public void Configure(EntityTypeBuilder<AuthorizedDoorGroup> builder)
        {
            builder.ToTable("authorizeddoorgroups", OssSoContext.DefaultSchema);
            builder.HasKey(d => d.Id);
        }
    }
}
