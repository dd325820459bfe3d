/*
 * Maps CredentialHolderAuthorization entities to their table keyed by Id; links to authorizations
 * are stored as AuthorizationAssignment rows, and the Authorizations property is left out of the
 * model.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Ixdalin.OSSSO.Domain.AggregatesModel;

namespace Ixdalin.OSSSO.Infrastructure.EntityConfigurations
{
    class CredentialHolderAuthorizationEntityTypeConfiguration : IEntityTypeConfiguration<CredentialHolderAuthorization>
    {
        public void Configure(EntityTypeBuilder<CredentialHolderAuthorization> builder)
        {
            builder.ToTable("credentialholderauthorizations", OssSoContext.DefaultSchema);
            builder.HasKey(ca => ca.Id);

            // With this unique index, each credential holder can have only one authorization
            // record, and inserting a second one fails in the database.
            builder.HasIndex(ca => ca.CredentialHolderId).IsUnique();

            builder.Ignore(ca => ca.Authorizations);
        }
    }
}
