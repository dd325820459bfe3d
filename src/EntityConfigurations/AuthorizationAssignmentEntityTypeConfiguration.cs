/*
 * Maps assignment rows that link a credential holder authorization to an authorization into their
 * own table, keyed by the pair of ids. The credential holder side navigates back through its
 * AuthorizationAssignments collection, while Authorization has no inverse collection.
 */
using Ixdalin.OSSSO.Domain.AggregatesModel;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Ixdalin.OSSSO.Infrastructure.EntityConfigurations
{
    class AuthorizationAssignmentEntityTypeConfiguration : IEntityTypeConfiguration<AuthorizationAssignment>
    {
        public void Configure(EntityTypeBuilder<AuthorizationAssignment> builder)
        {
            builder.ToTable("authorizationassignments", OssSoContext.DefaultSchema);
            // The composite key lets a given authorization be assigned to a credential holder
            // authorization at most once, so a second row with the same id pair conflicts.
            builder.HasKey(aa => new { aa.CredentialHolderAuthorizationId, aa.AuthorizationId });

            // AuthorizationAssignment to CredentialHolderAuthorization
            builder.HasOne(aa => aa.CredentialHolderAuthorization)
                .WithMany(ca => ca.AuthorizationAssignments)
                .HasForeignKey(aa => aa.CredentialHolderAuthorizationId);

            // AuthorizationAssignment to Authorization
            builder.HasOne(aa => aa.Authorization)
                .WithMany()
                .HasForeignKey(aa => aa.AuthorizationId);
        }
    }
}
