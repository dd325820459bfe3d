/*
 * Maps Updater entities to the updaters table keyed by Id and excludes DomainEvents from the
 * model. Name, SecureChannelKey and IPAddress are required, and the address is stored as text.
 */
using Ixdalin.OSSSO.Domain.AggregatesModel;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using System.Net;

namespace Ixdalin.OSSSO.Infrastructure.EntityConfigurations
{
    class UpdaterEntityTypeConfiguration : IEntityTypeConfiguration<Updater>
    {
        public void Configure(EntityTypeBuilder<Updater> builder)
        {
            builder.ToTable("updaters", OssSoContext.DefaultSchema);
            builder.HasKey(updater => updater.Id);
            builder.Ignore(updater => updater.DomainEvents);

            builder.Property(updater => updater.Name)
                .IsRequired();
            builder.Property(updater => updater.SecureChannelKey)
                .IsRequired();
            // The default of false equals the CLR default, so a false value on insert falls to the
            // database default with the same result.
            builder.Property(updater => updater.IsInitialized)
                .HasDefaultValue(false)
                .IsRequired();
            builder.Property(updater => updater.IPAddress)
                .HasConversion(new ValueConverter<IPAddress, string>(ipAddress => ipAddress.ToString(), ipString => IPAddress.Parse(ipString)))
                .IsRequired();
        }
    }
}
