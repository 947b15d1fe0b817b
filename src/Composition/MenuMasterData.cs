/*
 * Holds menu-wide settings plus nested tax, kitchen-station, sales-area, time-block and public-id
 * option objects, and combines one instance with another. Merge folds another instance's values
 * into this one, and Demerge strips from this one whatever it shares with another instance; both
 * recurse into the nested objects through their own Merge and Demerge. AddBaseMenuInformation tags
 * component lists with one shared NonPersistedMetadataComponent, and CleanBeforePersisting removes
 * every such component from the lists it visits. Clean and Clone are standalone helpers.
 */
using DalleRio.Application.Localization;
using DalleRio.Application.Menu.Components;
using DalleRio.Application.Menu.Import;
using DalleRio.Application.Menu.Serializers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalleRio.Application.Menu.Composition
{
    public class MenuMasterData : Componentable
    {
        /// <summary>
        /// Culture string used when none is set. It is one of the three scalar settings that Merge
        /// and Demerge pass by name to OverrideIfNotEqual and SetNullIfEqual.
        /// </summary>
        public string DefaultCulture { get; set; } = "nl-NL";

        public SupportedLanguages? DefaultLanguage { get; set; }

        public List<SupportedLanguages> EnabledLanguages { get; set; }

        public TaxData Tax { get; set; }

        public KitchenStationData KitchenStation { get; set; }

        public SalesAreaData SalesArea { get; set; }

        /// <summary>
        /// Nullable, unlike the other Enable flags, and the only flag named in Merge and Demerge;
        /// the non-nullable flags and the sync and image properties below are not named in either
        /// method.
        /// </summary>
        public bool? EnableQuickProductCode { get; set; }

        public bool EnableSalesArea { get; set; }

        public bool EnableSalesChannels { get; set; }

        public bool EnableAllergens { get; set; }

        public bool EnableLabels { get; set; }

        public bool EnableAvailability { get; set; }

        public bool EnableMultiLanguage { get; set; }

        public bool UberEatsAllowRemarksPerMenuItem { get; set; }

        public MenuImportSources SyncExternalParty { get; set; }

        public string SyncExternalPartyMenuUrl { get; set; }

        public string SyncExternalPartyMenuHash { get; set; }

        public ImageOptions ImageOptions { get; set; }

        public TimeBlockData TimeBlockData { get; set; }

        public PublicIdGeneratorOptions PublicIdGeneratorOptions { get; set; }

        /// <summary>
        /// Builds a separate instance by serializing this object with MenuJsonSerializer and
        /// deserializing the text, so only what that serializer writes survives the round trip.
        /// </summary>
        public MenuMasterData Clone()
        {
            return MenuJsonSerializer.DeserializeMasterData(MenuJsonSerializer.SerializeMasterData(this));
        }

        /// <summary>
        /// Tidies in place and returns this for chaining. First, each TranslationableString
        /// property whose translations are all null or whitespace becomes null. Then each non-null
        /// but empty component list becomes null.
        /// </summary>
        public MenuMasterData Clean()
        {
            this.ForEachProperty<TranslationableString>(interactor =>
            {
                var value = interactor.GetValue();

                if (value.IsNotNull() && value.Translations.IsNotNull())
                {
                    // All is true for an empty collection, so a value with zero translations is
                    // cleared too; both an empty set and one holding only " " end up as null.
                    if (value.Translations.All(i => i.Value.IsNullOrWhiteSpace()))
                    {
                        interactor.SetValue(null);
                    }
                }
            });

            this.ForEachProperty<IEnumerable<IComponent>>(interactor =>
            {
                SetToNullWhenEmpty(interactor);
            });

            return this;
        }

        /// <summary>
        /// Creates one NonPersistedMetadataComponent carrying the base menu id and
        /// IsInheritedFromBaseMenu = true, and adds it to this object. It then appends that same
        /// instance to the component lists of Tax, KitchenStation and SalesArea, and returns this.
        /// </summary>
        public MenuMasterData AddBaseMenuInformation(Guid baseMenuId)
        {
            var nonPersistedMetadataComponent = new NonPersistedMetadataComponent();

            nonPersistedMetadataComponent.Set("BaseMenuId", baseMenuId);
            nonPersistedMetadataComponent.Set("IsInheritedFromBaseMenu", true);

            this.AddComponent(nonPersistedMetadataComponent);

            // Only these three nested objects are tagged; TimeBlockData is not passed here.
            AddBaseMenuInformation(Tax, nonPersistedMetadataComponent);
            AddBaseMenuInformation(KitchenStation, nonPersistedMetadataComponent);
            AddBaseMenuInformation(SalesArea, nonPersistedMetadataComponent);

            return this;
        }

        /// <summary>
        /// Appends the shared component to every IEnumerable&lt;IComponent&gt; property that
        /// ForEachProperty visits on the given object. Each list is copied with ToList, and a null
        /// property starts as an empty list, so even unset lists end up holding the tag.
        /// </summary>
        private static void AddBaseMenuInformation(Componentable componentable, NonPersistedMetadataComponent nonPersistedMetadataComponent)
        {
            componentable.ForEachProperty<IEnumerable<IComponent>>(interactor =>
            {
                var value = interactor.GetValue()?.ToList() ?? new List<IComponent>();

                value.Add(nonPersistedMetadataComponent);

                interactor.SetValue(value);
            });
        }

        /// <summary>
        /// Removes every NonPersistedMetadataComponent from each component list visited on this
        /// object and returns this. Null lists are skipped, and a list is written back only when
        /// something was taken out, so untouched properties keep their original instance.
        /// </summary>
        public MenuMasterData CleanBeforePersisting()
        {
            this.ForEachProperty<IEnumerable<IComponent>>(interactor =>
            {
                var value = interactor.GetValue()?.ToList();

                if (value.IsNull())
                {
                    return;
                }

                var anyRemoved = false;

                // Iterates over a second copy because value changes inside the loop; removing from
                // the list being enumerated would throw InvalidOperationException.
                foreach (var component in value.ToList().OfType<NonPersistedMetadataComponent>())
                {
                    value.Remove(component);

                    anyRemoved = true;
                }

                if (anyRemoved)
                {
                    interactor.SetValue(value);
                }
            });

            return this;
        }

        /// <summary>
        /// Replaces a non-null empty sequence with null; a null or non-empty sequence is left as it
        /// is.
        /// </summary>
        private static void SetToNullWhenEmpty<T>(PropertyInteractor<IEnumerable<T>> interactor)
        {
            var value = interactor.GetValue();

            if (value.IsNotNull() && value.IsEmpty())
            {
                interactor.SetValue(null);
            }
        }

        /// <summary>
        /// Folds other into this in place and does nothing when other is null. The five nested
        /// objects are created when missing before merging, so after a call with a non-null other
        /// they are never null, even when other's were null.
        /// </summary>
        public void Merge(MenuMasterData other)
        {
            if (other.IsNull())
            {
                return;
            }

            // Components are merged first; then DefaultLanguage, DefaultCulture and
            // EnableQuickProductCode are handed by name to OverrideIfNotEqual.
            this.MergeComponents(other);

            this.OverrideIfNotEqual(other, nameof(DefaultLanguage), nameof(DefaultCulture), nameof(EnableQuickProductCode));

            // Appends each of other's languages that is not already present and keeps the existing
            // order, so [nl, en] merged with [en, de] gives [nl, en, de]. The list is created only
            // when something must be added.
            foreach (var language in other.EnabledLanguages.NullAsEnumerable())
            {
                if (EnabledLanguages.NullAsEnumerable().Contains(language).Not())
                {
                    (EnabledLanguages ??= new List<SupportedLanguages>()).Add(language);
                }
            }

            (Tax ??= new TaxData()).Merge(other.Tax);
            (KitchenStation ??= new KitchenStationData()).Merge(other.KitchenStation);
            (SalesArea ??= new SalesAreaData()).Merge(other.SalesArea);
            (PublicIdGeneratorOptions ??= new PublicIdGeneratorOptions()).Merge(other.PublicIdGeneratorOptions);
            (TimeBlockData ??= new TimeBlockData()).Merge(other.TimeBlockData);
        }

        /// <summary>
        /// Strips from this, in place, what it shares with other. It returns this, or null when
        /// AllNullablePropertiesAreNull reports nothing left, so callers must handle a null result.
        /// A null other returns this untouched.
        /// </summary>
        public MenuMasterData Demerge(MenuMasterData other)
        {
            if (other.IsNull())
            {
                return this;
            }

            DemergeComponents(other);
            this.SetNullIfEqual(other, nameof(DefaultLanguage), nameof(DefaultCulture), nameof(EnableQuickProductCode));

            // Keeps only the languages absent from other, so [nl, en, de] against [en] gives [nl,
            // de], and passes the rest to AnyAsListOrNull.
            EnabledLanguages = EnabledLanguages.NullAsEnumerable().Where(i => other.EnabledLanguages.NullAsEnumerable().Contains(i).Not()).AnyAsListOrNull();

            // Nested objects are demerged only when present; each call may return null, which then
            // replaces the property.
            Tax = Tax?.Demerge(other.Tax);
            KitchenStation = KitchenStation?.Demerge(other.KitchenStation);
            SalesArea = SalesArea?.Demerge(other.SalesArea);

            PublicIdGeneratorOptions = PublicIdGeneratorOptions?.Demerge(other.PublicIdGeneratorOptions);
            TimeBlockData = TimeBlockData?.Demerge(other.TimeBlockData);

            return this.AllNullablePropertiesAreNull() ? null : this;
        }
    }
}
