/*
 * Reads an Apicbase menu JSON from a stream and writes product groups and products into the given
 * master data and menu description. Each course becomes a top-level collection. Its recipes go
 * either straight into that collection or into sub-collections grouped by sub-category. Each
 * product gets a price, a tax rate and an image. Allergens, labels and name translations are added
 * only when the matching master-data flags are on. Groups and products are created through the
 * base class's AddOrGetProductGroup and AddProduct.
 */
using DalleRio.Application.Localization;
using DalleRio.Application.Menu.Components;
using DalleRio.Application.Menu.Composition;
using DalleRio.Application.Menu.Import.Models;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace DalleRio.Application.Menu.Import
{
	[Binding( typeof( IMenuImporter ), BindingType = BindingTypes.Transient )]
	public class ApicbaseMenuImporter : MenuImporterBase, IMenuImporter
	{
		public ApicbaseMenuImporter( IPublicIdGenerator publicIdGenerator )
			: base( publicIdGenerator )
		{ }


		public MenuImportSources ImportSource => MenuImportSources.ApicbaseMenuIntegration;

		public Task<bool> ImportAsync( Stream stream, MenuMasterData menuMasterData, MenuDescription menuDescription )
		{
			var json = new StreamReader( stream ).ReadToEnd();
			// Uses default System.Text.Json options, so JSON property names are matched
			// case-sensitively unless the model maps them.
			var apicbaseMenu = JsonSerializer.Deserialize<ApicbaseMenuModel>( json )!;

			//Check some conditions...
			if( apicbaseMenu.Courses.IsEmpty() )
				throw new Exception( "Apicbase courses not found." );

			// The method never sets this back, so automatic public id generation stays off after
			// the import.
			menuMasterData.PublicIdGeneratorOptions.AutoGenerate = false;

			// First throws InvalidOperationException when DefaultTaxId is null or matches no tax,
			// so the import needs a default tax.
			var defaultTax = menuMasterData.Tax.Taxes.First( x => menuMasterData.Tax.DefaultTaxId != null && x.Id == menuMasterData.Tax.DefaultTaxId );


			foreach( var course in apicbaseMenu.Courses )
			{
				//Determine whether course has a category
				//Examples:
				//Dish // Burgers // Double (or ...)
				//Recipe.Category: "Dish", "Recipe.RecipeClass": "Burgers", "Recipe.SubType": "Double"


				//For each apicbase "Course" a "Collection" (top level)
				//Is created

				var apicbaseRecipes = course.ApicbaseRecipes;


				// If any recipe lacks a category, every recipe in the course gets the course name
				// as its category, including recipes that already had one. RecipeClass becomes the
				// sub-category only when every recipe has one. Example: course "Mains" with
				// classes "Burgers" and "Salads" gives category "Mains" and sub-categories
				// "Burgers" and "Salads". The Select changes the original recipe objects.
				if( course.ApicbaseRecipes.Any( x => x.Category.IsNullOrEmpty() ) )
				{
					apicbaseRecipes = course.ApicbaseRecipes
						.Select( x =>
						{
							//categories empty - set them to course.Name
							x.Category = course.Name;

							if( !course.ApicbaseRecipes.Any( recipeModel => recipeModel.RecipeClass.IsNullOrEmpty() ) )
								x.SubCategory = x.RecipeClass;

							return x;
						} )
						.ToList();
				}


				// The collection is named after the first recipe's category, and all of the
				// course's recipes are placed under it. A course with no recipes makes First
				// throw.
				var topLevelCollection =
					AddOrGetProductGroup(
						apicbaseRecipes.First().Category,
						course.Index,
						null,
						menuMasterData,
						menuDescription );


				//If at least one recipe has no sub category
				//the products are added to the top level collection,
				//otherwise sub collections are created inside it
				if( apicbaseRecipes.Any( x => x.SubCategory.IsNullOrEmpty() ) )
				{
					AddProducts( apicbaseRecipes.ToList(), topLevelCollection, menuMasterData, menuDescription, defaultTax.Percentage );

				}
				else
				{
					// GroupBy keeps the order in which each sub-category first appears. Each
					// sub-collection is created with order 0 under the top-level collection.
					foreach( var subCategoryRecipes in apicbaseRecipes.GroupBy( x => x.SubCategory ) )
					{
						var subCollection =
							AddOrGetProductGroup(
								subCategoryRecipes.Key,
								0,
								topLevelCollection,
								menuMasterData,
								menuDescription );

						AddProducts( subCategoryRecipes.ToList(), subCollection, menuMasterData, menuDescription, defaultTax.Percentage );
					}


				}
			}

			return Task.FromResult( true );
		}

		private void AddProducts( List<ApicbaseRecipeModel> apicbaseRecipes, Collection productGroup, MenuMasterData menuMasterData, MenuDescription menuDescription, decimal? defaultTax )
		{
			foreach( var recipe in apicbaseRecipes )
			{
				// A missing sell price gives 0. A tax string is parsed with the invariant culture,
				// so "21.5" becomes 21.5, and non-numeric text throws FormatException.
				var item = AddProduct(
					recipe.Name,
					recipe.Description,
					recipe.CurrentSellPrice?.pricing ?? 0,
					recipe.Tax.IsNullOrEmpty() ? defaultTax : decimal.Parse( recipe.Tax!, CultureInfo.InvariantCulture ),
					recipe.MainImage?.full_image_url,
					recipe.Id,
					null,
					productGroup,
					menuMasterData,
					menuDescription );

				if( menuMasterData.EnableAllergens )
				{
					var allergens = recipe.RecipeAllergens.GetAllergens();

					// Only a non-empty allergen set adds a component, so a recipe without
					// allergens gets none.
					if( allergens != Allergens.None )
					{
						item.UpsertOrRemoveComponent<AllergensComponent>(
							x => x.Allergens = allergens,
							x => x.Allergens == Allergens.None
						);
					}
				}

				if( menuMasterData.EnableLabels )
				{
					var labels = recipe.RecipeLabels.GetLabels();

					if( labels != Labels.None )
					{
						item.UpsertOrRemoveComponent<LabelsComponent>(
							x => x.Labels = labels,
							x => x.Labels == Labels.None
						);
					}
				}

				if( menuMasterData.EnableMultiLanguage )
				{
					// NameTranslations must be non-null while multi-language is enabled. A
					// translation is added only for a non-empty name in a language other than the
					// menu's default language.
					if( recipe.NameTranslations!.en.IsNotNullOrEmpty() && menuMasterData.DefaultLanguage != SupportedLanguages.EN )
						item.Name.Translations.Add( SupportedLanguages.EN, recipe.NameTranslations.en! );

					if( recipe.NameTranslations!.nl.IsNotNullOrEmpty() && menuMasterData.DefaultLanguage != SupportedLanguages.NL )
						item.Name.Translations.Add( SupportedLanguages.NL, recipe.NameTranslations.nl! );

					if( recipe.NameTranslations!.de.IsNotNullOrEmpty() && menuMasterData.DefaultLanguage != SupportedLanguages.DE )
						item.Name.Translations.Add( SupportedLanguages.DE, recipe.NameTranslations.de! );

					if( recipe.NameTranslations!.fr.IsNotNullOrEmpty() && menuMasterData.DefaultLanguage != SupportedLanguages.FR )
						item.Name.Translations.Add( SupportedLanguages.FR, recipe.NameTranslations.fr! );

					if( recipe.NameTranslations!.es.IsNotNullOrEmpty() && menuMasterData.DefaultLanguage != SupportedLanguages.ES )
						item.Name.Translations.Add( SupportedLanguages.ES, recipe.NameTranslations.es! );

					if( recipe.NameTranslations!.tr.IsNotNullOrEmpty() && menuMasterData.DefaultLanguage != SupportedLanguages.TR )
						item.Name.Translations.Add( SupportedLanguages.TR, recipe.NameTranslations.tr! );
				}
			}
		}
	}
}
