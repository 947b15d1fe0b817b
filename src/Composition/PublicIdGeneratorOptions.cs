/*
 * Settings for PublicIdGenerator, with merge support. Merge passes the four property names to
 * OverrideIfNotEqual, and Demerge passes them to SetNullIfEqual, returning null when nothing
 * remains.
 */
namespace DalleRio.Application.Menu.Composition
{
    public class PublicIdGeneratorOptions
    {
        /// <summary>
        /// Because of these defaults, an instance created in MenuMasterData.Merge starts as
        /// AutoGenerate true and Incremental before other's values are applied.
        /// </summary>
        public bool? AutoGenerate { get; set; } = true;

        public string Prefix { get; set; }

        public string Suffix { get; set; }

        public PublicIdGeneratorTypes? PublicIdGeneratorType { get; set; } = PublicIdGeneratorTypes.Incremental;

        internal void Merge(PublicIdGeneratorOptions other)
        {
            if (other.IsNull())
            {
                return;
            }

            this.OverrideIfNotEqual(other, nameof(AutoGenerate), nameof(Prefix), nameof(Suffix), nameof(PublicIdGeneratorType));
        }

        internal PublicIdGeneratorOptions Demerge(PublicIdGeneratorOptions other)
        {
            if (other.IsNull())
            {
                return this;
            }

            this.SetNullIfEqual(other, nameof(AutoGenerate), nameof(Prefix), nameof(Suffix), nameof(PublicIdGeneratorType));

            return this.AllNullablePropertiesAreNull() ? null : this;
        }
    }
}
