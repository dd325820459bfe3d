/*
 * A numbered, named site with its card technology settings and a card validity in hours. It
 * derives from Entity to carry domain events.
 */
using System;
using Ixdalin.OSSSO.Domain.Common;

namespace Ixdalin.OSSSO.Domain.AggregatesModel
{
    public class Site : Entity
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The site number.
        /// </summary>
        public int OssSoId { get; set; }

        public CardTechnologyDetails CardTechnologyDetails { get; set; }

        public int CardValidityHours { get; set; }
    }
}
