/*
 * Card technologies for a site. NoTechnology comes first, so it is the default value.
 */
namespace Ixdalin.OSSSO.Domain.AggregatesModel
{
    public enum CardTechnologyType
    {
        NoTechnology,
        Mifare
    }
}
