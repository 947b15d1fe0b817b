/*
 * Reads a menu from the first sheet of an .xlsx workbook and feeds it row by row into the builder
 * methods of MenuImporterBase, which change the passed MenuMasterData and MenuDescription in
 * place. A product row creates or reuses its product group and adds a product. A choice row
 * creates or reuses a choice group and choice, then links that group to the product from the
 * nearest product row above it, so row order matters. Any failure while reading is rethrown as a
 * FileLoadException that wraps the cause.
 */
using DalleRio.Application.Menu.Composition;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System.Globalization;

namespace DalleRio.Application.Menu.Import;

[Binding(typeof(IMenuImporter), BindingType = BindingTypes.Multiple)]
public class ExcelMenuImporter : MenuImporterBase, IMenuImporter
{
    public ExcelMenuImporter(IPublicIdGenerator publicIdGenerator) : base(publicIdGenerator)
    {
    }

    /// <summary>
    /// The factory selects this importer by comparing this value with the requested source.
    /// </summary>
    public MenuImportSources ImportSource => MenuImportSources.Excel;

    public Task<bool> ImportAsync(Stream stream, MenuMasterData menuMasterData, MenuDescription menuDescription)
    {
        // Rewinds the stream so the workbook is read from its start even if the caller already
        // read from it; the stream must be seekable.
        stream.Position = 0;

        try
        {
            var excel = new XSSFWorkbook (stream) {
                MissingCellPolicy = MissingCellPolicy.CREATE_NULL_AS_BLANK
            };

            ISheet sheet = excel.GetSheetAt(0);
            // Holds the product of the last product row so that later choice rows can link their
            // choice group to it.
            Item product = null!;

            // Row 0 is skipped as the header; LastRowNum is the index of the last row, so the
            // bound is inclusive.
            for (int row = 1; row <= sheet.LastRowNum; row++)
            {
                IRow productRow = sheet.GetRow(row);
                // An empty row has no row object and is skipped.
                if (productRow is null)
                {
                    continue;
                }

                // Columns are fixed: 0 product group, 1 product name, 2 description, 3 choice, 4
                // choice group, 5 price; blank or missing cells read as empty strings.
                string productGroup = productRow.GetCell(0, MissingCellPolicy.CREATE_NULL_AS_BLANK).StringCellValue;
                string name = productRow.GetCell(1, MissingCellPolicy.CREATE_NULL_AS_BLANK).StringCellValue;
                string productDescription = productRow.GetCell(2, MissingCellPolicy.CREATE_NULL_AS_BLANK).StringCellValue;
                string? choice = productRow.GetCell(3, MissingCellPolicy.CREATE_NULL_AS_BLANK).StringCellValue;
                string choiceGroup = productRow.GetCell(4, MissingCellPolicy.CREATE_NULL_AS_BLANK).StringCellValue;
                decimal price = ToDecimal (productRow.GetCell(5, MissingCellPolicy.CREATE_NULL_AS_BLANK).StringCellValue);

                // A non-blank product group marks a product row; otherwise a non-blank choice
                // group marks a choice row, and rows with neither are ignored.
                if (productGroup.IsNotNullOrWhiteSpace())
                {
                    Collection productGroupCollection = AddOrGetProductGroup (
                        name: productGroup,
                        displayOrder: null,
                        parent: null,
                        menuMasterData: menuMasterData,
                        menuDescription: menuDescription);

                    product = AddProduct (
                        name: name,
                        description: productDescription,
                        price: price,
                        taxPercentage: null,
                        imageUrl: null,
                        publicId: null,
                        displayOrder: null,
                        productGroup: productGroupCollection,
                        menuMasterData: menuMasterData,
                        menuDescription: menuDescription
                    );
                }
                else if (choiceGroup.IsNotNullOrWhiteSpace())
                {
                    Collection choiceGroupCollection = AddOrGetChoiceGroup (
                        name: choiceGroup,
                        displayOrder: null,
                        menuMasterData: menuMasterData,
                        menuDescription: menuDescription
                    );

                    // The choice group name is passed as the choice description, and an existing
                    // choice with the same name in the group is reused.
                    AddOrGetChoice(
                        name: choice,
                        description: choiceGroup,
                        price: price,
                        taxPercentage: null,
                        imageUrl: null,
                        publicId: null,
                        displayOrder: null,
                        choiceGroup: choiceGroupCollection,
                        menuMasterData: menuMasterData,
                        menuDescription: menuDescription);

                    // Linking is skipped when the product already references this group, so
                    // several choice rows of one group add a single link.
                    AddChoiceGroupToProduct (
                        productId: product.Id,
                        choiceGroupId: choiceGroupCollection.Id,
                        menuMasterData: menuMasterData,
                        menuDescription: menuDescription
                    );
                }
            }
        }
        catch (Exception exception)
        {
            throw new FileLoadException ("Error while importing excel file.", exception);
        }

        // The work is synchronous; true is returned whenever no exception escaped.
        return Task.FromResult (true);
    }

    static decimal ToDecimal(string value)
    {
        // A comma is turned into a dot before parsing, so "12,50" becomes "12.50" and parses to
        // 12.50; text that fails to parse, including an empty cell, gives 0.
        value = value.Contains (",") ? value.Replace (",", ".") : value;

        if (!decimal.TryParse (value, NumberStyles.Currency, CultureInfo.InvariantCulture, out decimal number)) {
            return decimal.Zero;
        }

        return number;
    }
}
