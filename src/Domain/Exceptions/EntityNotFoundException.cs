/*
 * Carries only a message. The tests expect it when an unknown authorization is deleted.
 */
using System;

namespace Ixdalin.OSSSO.Domain.Exceptions
{
    public class EntityNotFoundException : Exception
    {
        public EntityNotFoundException(string message)
                : base(message)
        {
        }
    }
}
