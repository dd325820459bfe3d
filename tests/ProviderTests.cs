/*
 * Runs the cards and license providers against MassTransit's in-memory test harness, with the card
 * and license services registered as consumers that answer their requests. The two cards
 * registered as singletons are what the lookups below find by code data. AutoMapper, with the card
 * profile, turns the reply into the domain card. The harness starts in the constructor; in
 * DisposeAsync it is stopped and then the container is disposed.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AutoMapper;
using Ixdalin.MessageBroker.Contracts.Payloads;
using Ixdalin.MessageBroker.Contracts.RequestResponse.Cards;
using Ixdalin.MessageBroker.Contracts.RequestResponse.Licenses;
using Ixdalin.OSSSO.Domain.Services.Cards;
using Ixdalin.OSSSO.Infrastructure.Services;
using MassTransit;
using MassTransit.Testing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Stubs.Services;
using Xunit;
using ContractEnums = Ixdalin.MessageBroker.Contracts.Enums;

namespace Ixdalin.OSSSO.Infrastructure.Tests
{
    /// <summary>
    /// The providers over MassTransit's in-memory transport, answered by the stand-in services.
    /// </summary>
    public sealed class ProviderTests : IAsyncDisposable
    {
        private readonly ServiceProvider _provider = new ServiceCollection()
            .AddSingleton(new OssSoCard { CodeData = "04A1", CredentialHolderId = "holder-1", CardState = ContractEnums.CardState.Active, CardType = ContractEnums.CardType.Mifare })
            .AddSingleton(new OssSoCard { CodeData = "04B2", CredentialHolderId = "holder-2", CardState = ContractEnums.CardState.Blocked, CardType = ContractEnums.CardType.Desfire })
            .AddAutoMapper(configuration => configuration.AddProfile<CardProfile>())
            .AddMassTransitTestHarness(bus =>
            {
                bus.AddConsumer<CardService>();
                bus.AddConsumer<LicenseService>();
            })
            .BuildServiceProvider(true);

        private readonly ITestHarness _harness;

        public ProviderTests()
        {
            _harness = _provider.GetRequiredService<ITestHarness>();
            // The start is blocked on because a constructor cannot await, and the bus must be
            // running before any request is sent.
            _harness.Start().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Each use builds a new provider over a request client from the running harness.
        /// </summary>
        private CardsProvider CardsProvider => new CardsProvider(_harness.GetRequestClient<IOssSoCardsRequest>(), _provider.GetRequiredService<IMapper>());

        private LicenseProvider LicenseProvider => new LicenseProvider(_harness.GetRequestClient<ILicenseRequest>(), NullLogger<LicenseProvider>.Instance);

        [Fact]
        public async Task GetCardByCodeDataAsync_MapsTheMatchingCard()
        {
            var card = await CardsProvider.GetCardByCodeDataAsync("04B2", default);

            // The second registered card comes back, with its contract enums mapped to the domain
            // CardState and CardType.
            Assert.Equal(("holder-2", "04B2", CardState.Blocked, CardType.Desfire), (card.CredentialHolderId, card.CodeData, card.CardState, card.CardType));
        }

        [Fact]
        public async Task GetCardByCodeDataAsync_GivesNullForUnknownCodeData_AndRefusesEmptyCodeData()
        {
            // Code data that matches no card gives null, not an exception.
            Assert.Null(await CardsProvider.GetCardByCodeDataAsync("FFFF", default));

            await Assert.ThrowsAsync<ArgumentException>(() => CardsProvider.GetCardByCodeDataAsync("", default));
            // The empty code data is refused before anything is sent: the harness saw no request
            // carrying it.
            Assert.False(await _harness.Sent.Any<IOssSoCardsRequest>(sent => sent.Context.Message.CodeData == ""));
        }

        [Fact]
        public async Task GetLicenseValuesAsync_EndsInKeyNotFound_WhenTheServiceRefuses()
        {
            // The license service refuses the request and the provider ends in
            // KeyNotFoundException. A null list of names throws ArgumentNullException instead.
            await Assert.ThrowsAsync<KeyNotFoundException>(() => LicenseProvider.GetLicenseValuesAsync(new[] { "MaxNoOfLocks" }, default));
            await Assert.ThrowsAsync<ArgumentNullException>(() => LicenseProvider.GetLicenseValuesAsync(null, default));
        }

        public async ValueTask DisposeAsync()
        {
            // The bus is stopped before the container that owns it is disposed.
            await _harness.Stop();
            await _provider.DisposeAsync();
        }
    }
}
