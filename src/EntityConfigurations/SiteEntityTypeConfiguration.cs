/*
 * Maps Site entities keyed by Id, with a required, unique OssSoId and a required Name. The card
 * technology details are embedded as an owned type stored with each site, and database defaults
 * cover the card settings and the validity period.
 */
using Ixdalin.OSSSO.Domain.AggregatesModel;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using System;

namespace Ixdalin.OSSSO.Infrastructure.EntityConfigurations
{
    class SiteEntityTypeConfiguration : IEntityTypeConfiguration<Site>
    {
        public void Configure(EntityTypeBuilder<Site> builder)
        {
            builder.ToTable("sites", OssSoContext.DefaultSchema);
            builder.HasKey(x => x.Id);
            // Because the index is unique, no two sites can share an OssSoId.
            builder.HasIndex(x => x.OssSoId).IsUnique();

            builder.Ignore(x => x.DomainEvents);

            // As an owned type, its columns go in the sites table by default and it has no key of
            // its own.
            var cardTechnologyDetailsNavigationBuilder = builder.OwnsOne(x => x.CardTechnologyDetails);
            cardTechnologyDetailsNavigationBuilder.Property(x => x.ApplicationId);
            cardTechnologyDetailsNavigationBuilder.Property(x => x.Key);
            cardTechnologyDetailsNavigationBuilder.Property(x => x.Stamp);
            // Entity Framework Core leaves a property out of the insert when it holds its CLR
            // default, so the database default is used instead.
            cardTechnologyDetailsNavigationBuilder.Property(x => x.Type).HasDefaultValue(CardTechnologyType.NoTechnology);
            cardTechnologyDetailsNavigationBuilder.Property(x => x.DataFileSize).HasDefaultValue(0);
            cardTechnologyDetailsNavigationBuilder.Property(x => x.StampLength).HasDefaultValue(0);

            builder.Property(x => x.OssSoId)
                .IsRequired();

            builder.Property(x => x.Name)
                .IsRequired();

            // An explicit 0 on a new site counts as unset, so the database stores 24.
            builder.Property(x => x.CardValidityHours)
                .HasDefaultValue(24)
                .IsRequired();
        }
    }
}
