/*
 * Maps Authorization entities to the authorizations table in the context's default schema, keyed
 * by Id; assignment rows reference them through a one-way relationship.
 */
using Ixdalin.OSSSO.Domain.AggregatesModel;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Ixdalin.OSSSO.Infrastructure.EntityConfigurations
{
    class AuthorizationEntityTypeConfiguration : IEntityTypeConfiguration<Authorization>
    {
        public void Configure(EntityTypeBuilder<Authorization> builder)
        {
            builder.ToTable("authorizations", OssSoContext.DefaultSchema);
            builder.HasKey(a => a.Id);
        }
    }
}
