/*
 * Merges two menu diff trees level by level and reports whether anything changed for given sales
 * areas. The tree runs from MenuDiff through product groups, sub-groups, products and choice
 * groups down to choices, with prices and per-area availability entries hanging off the entities.
 * Each Diff walks the other tree's children and matches them by Id, or by SalesAreaId for prices
 * and availability. Unmatched children are appended to this tree, and matched pairs recurse,
 * setting State from the disabled flags or from MenuDiffHelper.DiffProperties. HasChanges then ORs
 * an entity's own filtered state with its children's results.
 */
using DalleRio.Common.Helper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalleRio.Application.Menu.Differ;

/// <summary>
/// Root of the diff tree. Diff mutates this instance in place and leaves the argument's lists
/// untouched.
/// </summary>
public class MenuDiff
{
    public List<MenuDiffProductgroup> Productgroups { get; set; }
    public Guid SalesChannelId { get; init; }

    /// <summary>
    /// True as soon as one product group, or anything below it, reports a change for the given
    /// areas.
    /// </summary>
    public bool HasChanges(params Guid[] salesAreaIds)
    {
        return Productgroups.NullAsEnumerable().Any(i => i.HasChanges(salesAreaIds));
    }

    public void Diff(MenuDiff other)
    {
        foreach (var otherProductGroup in other.Productgroups.NullAsEnumerable())
        {
            // FirstOrDefault means that if two groups share an Id, only the first one receives the
            // merge.
            var productGroup = Productgroups.NullAsEnumerable().FirstOrDefault(i => i.Id == otherProductGroup.Id);

            // The group from other is added by reference rather than copied, so both trees share
            // that object, and its State is left as it was.
            if (productGroup.IsNull())
            {
                (Productgroups ??= new List<MenuDiffProductgroup>()).Add(otherProductGroup);
            }
            else
            {
                productGroup.Diff(otherProductGroup);
            }
        }
    }
}

/// <summary>
/// Inherits the sub-group's fields, so a product group holds its own Products list as well as
/// SubProductgroups.
/// </summary>
public class MenuDiffProductgroup : MenuDiffSubProductgroup
{
    public List<MenuDiffSubProductgroup> SubProductgroups { get; set; }

    public override bool HasChanges(params Guid[] salesAreaIds) => base.HasChanges(salesAreaIds) || SubProductgroups.NullAsEnumerable().Any(i => i.HasChanges(salesAreaIds));

    public void Diff(MenuDiffProductgroup other)
    {
        foreach (var otherSubProductgroup in other.SubProductgroups.NullAsEnumerable())
        {
            var subProductgroup = SubProductgroups.NullAsEnumerable().FirstOrDefault(i => i.Id == otherSubProductgroup.Id);

            if (subProductgroup.IsNull())
            {
                (SubProductgroups ??= new List<MenuDiffSubProductgroup>()).Add(otherSubProductgroup);
            }
            else
            {
                subProductgroup.Diff(otherSubProductgroup);
            }
        }

        // Runs after the sub-groups are merged and sets this group's own State, availability and
        // direct products through the sub-group logic.
        base.Diff(other);
    }
}

public class MenuDiffSubProductgroup : MenuDiffBase
{
    public string Name { get; set; }
    public string Description { get; set; }
    public List<MenuDiffProduct> Products { get; set; }

    public override bool HasChanges(params Guid[] salesAreaIds) => base.HasChanges(salesAreaIds) || Products.NullAsEnumerable().Any(i => i.HasChanges(salesAreaIds));

    public void Diff(MenuDiffSubProductgroup other)
    {
        // The disabled flags are checked before the field comparison. Disabled here but enabled in
        // other gives Added, the reverse gives Disabled, and only otherwise are the listed
        // properties compared.
        State = 
            IsDisabled && !other.IsDisabled ? MenuDiffState.Added :
            !IsDisabled && other.IsDisabled ? MenuDiffState.Disabled :
            MenuDiffHelper.DiffProperties(this, other, nameof(Name), nameof(Description), nameof(DisplayOrder), nameof(PrintIndividualKitchenReceipt), nameof(IsDisabled));
        // Availability is merged per sales area whatever State was just chosen.
        DiffAvailability(other);

        foreach (var otherProduct in other.Products.NullAsEnumerable())
        {
            var product = Products.NullAsEnumerable().FirstOrDefault(i => i.Id == otherProduct.Id);

            if (product.IsNull())
            {
                (Products ??= new List<MenuDiffProduct>()).Add(otherProduct);
            }
            else
            {
                product.Diff(otherProduct);
            }
        }
    }
}

public class MenuDiffProduct : MenuDiffItem
{
    public List<MenuDiffChoiceGroup> ChoiceGroups { get; set; }

    public override bool HasChanges(params Guid[] salesAreaIds) => base.HasChanges(salesAreaIds) || ChoiceGroups.NullAsEnumerable().Any(i => i.HasChanges(salesAreaIds));

    public void Diff(MenuDiffProduct other)
    {
        // Uses the same disabled-first precedence as sub-groups, then compares ten listed fields;
        // prices are merged before availability.
        State =
            IsDisabled && !other.IsDisabled ? MenuDiffState.Added :
            !IsDisabled && other.IsDisabled ? MenuDiffState.Disabled :
            MenuDiffHelper.DiffProperties(this, other, nameof(Name), nameof(Description), nameof(PublicId), nameof(QuickProductCode), nameof(DisplayOrder), nameof(SoldOut), nameof(Allergens), nameof(Labels), nameof(GroupOnReceipt), nameof(PrintIndividualKitchenReceipt));
        DiffPrices(other);
        DiffAvailability(other);

        foreach (var otherChoiceGroup in other.ChoiceGroups.NullAsEnumerable())
        {
            var choiceGroup = ChoiceGroups.NullAsEnumerable().FirstOrDefault(i => i.Id == otherChoiceGroup.Id);

            if (choiceGroup.IsNull())
            {
                (ChoiceGroups ??= new List<MenuDiffChoiceGroup>()).Add(otherChoiceGroup);
            }
            else
            {
                choiceGroup.Diff(otherChoiceGroup);
            }
        }
    }
}

public class MenuDiffChoiceGroup : MenuDiffBase
{
    public int MinimalCount { get; set; }
    public int MaximalCount { get; set; }
    public int Group { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public List<MenuDiffChoice> Choices { get; set; }

    public override bool HasChanges(params Guid[] salesAreaIds) => base.HasChanges(salesAreaIds) || Choices.NullAsEnumerable().Any(i => i.HasChanges(salesAreaIds));

    public void Diff(MenuDiffChoiceGroup other)
    {
        // MinimalCount, MaximalCount and Group count as changes here, and availability is merged
        // only after the choices.
        State =
            IsDisabled && !other.IsDisabled ? MenuDiffState.Added :
            !IsDisabled && other.IsDisabled ? MenuDiffState.Disabled :
            MenuDiffHelper.DiffProperties(this, other, nameof(Name), nameof(Description), nameof(MinimalCount), nameof(MaximalCount), nameof(Group), nameof(DisplayOrder));

        foreach (var otherChoice in other.Choices.NullAsEnumerable())
        {
            var choice = Choices.NullAsEnumerable().FirstOrDefault(i => i.Id == otherChoice.Id);

            if (choice.IsNull())
            {
                (Choices ??= new List<MenuDiffChoice>()).Add(otherChoice);
            }
            else
            {
                choice.Diff(otherChoice);
            }
        }

        DiffAvailability(other);
    }
}

public class MenuDiffChoice : MenuDiffItem
{
    public void Diff(MenuDiffChoice other)
    {
        // Unlike products, choices do not compare QuickProductCode or
        // PrintIndividualKitchenReceipt.
        State =
            IsDisabled && !other.IsDisabled ? MenuDiffState.Added :
            !IsDisabled && other.IsDisabled ? MenuDiffState.Disabled :
            MenuDiffHelper.DiffProperties(this, other, nameof(Name), nameof(Description), nameof(PublicId), nameof(DisplayOrder), nameof(SoldOut), nameof(Allergens), nameof(Labels), nameof(GroupOnReceipt));
        DiffPrices(other);
        DiffAvailability(other);
    }
}

public class MenuDiffItem : MenuDiffBase
{
    public string Name { get; set; }
    public string Description { get; set; }
    public string PublicId { get; set; }
    public string QuickProductCode { get; set; }
    public bool SoldOut { get; set; }
    public Allergens Allergens { get; set; }
    public Labels Labels { get; set; }
    public List<MenuDiffPrice> Prices { get; set; }
    public bool GroupOnReceipt { get; set; }

    /// <summary>
    /// Prefers the price for the exact area and otherwise falls back to the entry with no area.
    /// With entries for A and null, area B gets the null entry, and with no null entry it gets
    /// null.
    /// </summary>
    public MenuDiffPrice GetMenuDiffPrice(Guid salesAreaId)
    {
        var diffPrice = Prices.NullAsEnumerable().FirstOrDefault(i => i.SalesAreaId == salesAreaId);

        return diffPrice ?? Prices.NullAsEnumerable().FirstOrDefault(i => i.SalesAreaId.IsNull());
    }

    /// <summary>
    /// Price changes are counted without any area filter, so a changed price makes this true even
    /// when every requested area is unavailable.
    /// </summary>
    public override bool HasChanges(params Guid[] salesAreaIds) => base.HasChanges(salesAreaIds) || Prices.NullAsEnumerable().Any(i => i.HasChanges());

    public virtual void DiffPrices(MenuDiffItem other)
    {
        foreach (var otherPrice in other.Prices.NullAsEnumerable())
        {
            // Comparing Guid? values treats two null SalesAreaIds as equal, so default prices
            // match each other.
            var diffPrice = Prices.NullAsEnumerable().FirstOrDefault(i => i.SalesAreaId == otherPrice.SalesAreaId);

            if (diffPrice.IsNull())
            {
                (Prices ??= new List<MenuDiffPrice>()).Add(otherPrice);
            }
            else
            {
                diffPrice.Diff(otherPrice);
            }
        }
    }
}

public class MenuDiffPrice
{
    public Guid? SalesAreaId { get; set; }
    public Guid TaxId { get; set; }
    public string TaxName { get; set; }
    public decimal TaxPercentage { get; set; }
    public decimal Price { get; set; }

    public virtual bool HasChanges() => State != MenuDiffState.Unchanged;

    /// <summary>
    /// Overwrites State with the helper's result for the four tax and price fields.
    /// </summary>
    public void Diff(MenuDiffPrice other)
    {
        State = MenuDiffHelper.DiffProperties(this, other, nameof(TaxId), nameof(TaxName), nameof(TaxPercentage), nameof(Price));
    }

    public MenuDiffState State { get; set; } = MenuDiffState.Unchanged;
}

public class MenuDiffAvailability
{
    public Guid SalesAreaId { get; set; }
    public bool IsAvailable { get; set; }

    public void Diff(MenuDiffAvailability other)
    {
        // Only IsAvailable is compared, because SalesAreaId is already the match key.
        State = MenuDiffHelper.DiffProperties(this, other, nameof(IsAvailable));
    }

    public MenuDiffState State { get; set; } = MenuDiffState.Unchanged;
}

public class MenuDiffBase
{
    public Guid Id { get; set; }
    public int DisplayOrder { get; set; }
    public bool PrintIndividualKitchenReceipt { get; set; }
    public bool IsDisabled { get; set; }
    public bool IsDeleted { get; set; }
    /// <summary>
    /// Starts as Unchanged; entities appended from another tree keep whatever State they carried,
    /// since Diff is not run on them.
    /// </summary>
    public MenuDiffState State { get; set; } = MenuDiffState.Unchanged;
    public List<MenuDiffAvailability> MenuDiffAvailabilities { get; set; }

    /// <summary>
    /// An area with no entry counts as available. With entries [{A, false}], A gives false and B
    /// gives true.
    /// </summary>
    public bool IsAvailable(Guid salesAreaId) => MenuDiffAvailabilities.NullAsEnumerable().FirstOrDefault(i => i.SalesAreaId == salesAreaId)?.IsAvailable ?? true;
    /// <summary>
    /// Needs a non-Unchanged State and at least one requested area where this entity is available;
    /// with no ids, Any on the array is false.
    /// </summary>
    public virtual bool HasChanges(params Guid[] salesAreaIds) => State != MenuDiffState.Unchanged && salesAreaIds.NullAsEnumerable().Any(IsAvailable);

    /// <summary>
    /// Matches entries by SalesAreaId and appends unmatched ones from other by reference.
    /// </summary>
    protected void DiffAvailability(MenuDiffBase other)
    {
        foreach (var otherMenuDiffAvailability in other.MenuDiffAvailabilities.NullAsEnumerable())
        {
            var menuDiffAvailability = MenuDiffAvailabilities.NullAsEnumerable().FirstOrDefault(i => i.SalesAreaId == otherMenuDiffAvailability.SalesAreaId);

            if (menuDiffAvailability.IsNull())
            {
                (MenuDiffAvailabilities ??= new List<MenuDiffAvailability>()).Add(otherMenuDiffAvailability);
            }
            else
            {
                menuDiffAvailability.Diff(otherMenuDiffAvailability);
            }
        }
    }
}
