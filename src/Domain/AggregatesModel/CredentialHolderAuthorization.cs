/*
 * Holds a holder's string id and their authorization assignments. Authorizations projects each
 * assignment to its Authorization navigation on every enumeration, so it yields null for any
 * assignment whose navigation is not set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixdalin.OSSSO.Domain.AggregatesModel
{
    public class CredentialHolderAuthorization
    {
        public Guid Id { get; set; }

        public string CredentialHolderId { get; set; }

        public List<AuthorizationAssignment> AuthorizationAssignments { get; set; } = new List<AuthorizationAssignment>();

        /// <summary>
        /// The authorizations reached through the assignments.
        /// </summary>
        public IEnumerable<Authorization> Authorizations => AuthorizationAssignments.Select(assignment => assignment.Authorization);
    }
}
