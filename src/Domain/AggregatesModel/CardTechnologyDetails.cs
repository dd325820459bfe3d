namespace Ixdalin.OSSSO.Domain.AggregatesModel
{
    /// <summary>
    /// How the cards of a site are read; stored with the site.
    /// </summary>
    public class CardTechnologyDetails
    {
        public int ApplicationId { get; set; }

        public string Key { get; set; }

        /// <summary>
        /// Optional.
        /// </summary>
        public string Stamp { get; set; }

        public CardTechnologyType Type { get; set; }

        public int DataFileSize { get; set; }

        public int StampLength { get; set; }

        public static CardTechnologyDetails CreateMifareDetails()
        {
            return new CardTechnologyDetails { Type = CardTechnologyType.Mifare };
        }
    }
}
