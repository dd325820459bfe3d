/*
 * Links one CredentialHolderAuthorization to one Authorization, carrying each side both as a Guid
 * key and as a navigation.
 */
using System;

namespace Ixdalin.OSSSO.Domain.AggregatesModel
{
    public class AuthorizationAssignment
    {
        public Guid CredentialHolderAuthorizationId { get; set; }

        public Guid AuthorizationId { get; set; }

        public CredentialHolderAuthorization CredentialHolderAuthorization { get; set; }

        public Authorization Authorization { get; set; }
    }
}
