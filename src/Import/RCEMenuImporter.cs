/*
 * Turns an imported menu JSON stream into product groups, products and choice groups inside the
 * given master data and description. ImportAsync deserializes the whole stream and maps top-level
 * submenus to product groups and their child submenus to child groups. AddProducts then adds each
 * product, turns its option groups into choice groups and links them to the product. All work runs
 * synchronously, and the returned task is already complete with true.
 */
using System;
using System.Linq;
using System.Text.Json;
using DalleRio.Application.Menu.Composition;
using DalleRio.Application.Menu.Components;
using System.Threading.Tasks;
using System.IO;
using DalleRio.Application.Menu.Import.Models;

namespace DalleRio.Application.Menu.Import;

[Binding(typeof(IMenuImporter), BindingType = BindingTypes.Multiple)]
public class RCEMenuImporter : MenuImporterBase, IMenuImporter
{
    public RCEMenuImporter(IPublicIdGenerator publicIdGenerator) : base(publicIdGenerator) {}
    public MenuImportSources ImportSource => MenuImportSources.RCEMenuIntegration;
    public Task<bool> ImportAsync(Stream stream, MenuMasterData menuMasterData, MenuDescription menuDescription) {
        // Reads the entire stream into memory. The reader isn't disposed, so the stream stays open
        // for the caller.
        var text = new StreamReader(stream).ReadToEnd();
        // Deserialization sits outside the try, so malformed JSON surfaces as the serializer's own
        // exception rather than the wrapped one.
        var menu = JsonSerializer.Deserialize<RCEMenuModel>(text);
        try
        {
            // Automatic public id generation is switched off before any group or product is added,
            // and it stays off after the import.
            menuMasterData.PublicIdGeneratorOptions.AutoGenerate = false;

            var submenus = menu.submenus.NullAsEnumerable();
            foreach (var submenu in submenus)
            {
                var productGroup = AddOrGetProductGroup(submenu.name, null, null, menuMasterData, menuDescription);
                // A submenu with children contributes only its children's products. The continue
                // skips the parent's own products list.
                if (submenu.submenus.NullAsEnumerable().Any())
                {
                    foreach (var childSubmenu in submenu.submenus)
                    {
                        var childProductGroup = AddOrGetProductGroup(childSubmenu.name, null, productGroup, menuMasterData, menuDescription);
                        AddProducts(childSubmenu, childProductGroup, menuMasterData, menuDescription);
                    }
                    continue;
                }
                AddProducts(submenu, productGroup, menuMasterData, menuDescription);
            }
        }
        catch (Exception exception)
        {
            // Any failure inside the loop is rethrown with the original exception kept as the
            // inner exception.
            throw new Exception("Error while importing RCE Menu.", exception);
        }

        return Task.FromResult(true);
    }

    private void AddProducts(RCESubmenu category, Collection productGroup, MenuMasterData menuMasterData, MenuDescription menuDescription)
    {
        foreach (var product in category.products.NullAsEnumerable())
        {
            // The price must be present, since its amount and vat are read directly. The product
            // id is passed as a string.
            var productItem = AddProduct(product.name, product.description, product.price.amount, product.price.vat, product.image, product.id.ToString(), null, productGroup, menuMasterData, menuDescription);
            foreach (var optionGroup in product.option_groups.NullAsEnumerable())
            {
                // The choice group is requested by option group name alone, with no product id.
                // Products sharing a group name therefore pass identical arguments.
                var choiceGroup = AddOrGetChoiceGroup(optionGroup.name, null, menuMasterData, menuDescription);
                // Limits are attached only when at least one is non-zero. For example, min 0 and
                // max 2 adds a component with MinimalChoiceCount 0 and MaximalChoiceCount 2, while
                // 0 and 0 adds none.
                if (optionGroup.min_quantity !=0 || optionGroup.max_quantity !=0)
                {
                    choiceGroup.AddComponent(new ChoiceGroupComponent() { MaximalChoiceCount = optionGroup.max_quantity, MinimalChoiceCount = optionGroup.min_quantity });
                }

                foreach (var item in optionGroup.items.NullAsEnumerable())
                {
                    // Each item becomes a choice priced by its own amount and VAT, identified by
                    // its product_id string and tagged with the option group name.
                    AddOrGetChoice(item.name, optionGroup.name, item.amount, item.vat, null, item.product_id.ToString(), null, choiceGroup, menuMasterData, menuDescription);
                }
                // Linking happens once per option group, after that group's choices have been
                // added.
                AddChoiceGroupToProduct(productItem.Id, choiceGroup.Id, menuMasterData, menuDescription);
            }
        }
    }
}
