/*
 * Mirrors the imported menu JSON. A menu holds submenus, and a submenu can hold products and
 * further submenus. Each product has a price, an image string and option groups, and the items in
 * those groups carry their own amount and VAT. The lower-case snake-case property names match the
 * JSON keys under default deserialization.
 */
using System.Collections.Generic;

namespace DalleRio.Application.Menu.Import.Models;

public class RCEMenuModel
{
    public int id { get; set; }
    public string name { get; set; }
    public int sales_area { get; set; }
    public List<RCESubmenu> submenus { get; set; }
}

public class RCESubmenu
{
    public int id { get; set; }
    public string name { get; set; }
    public List<RCEProduct> products { get; set; }
    /// <summary>
    /// The importer walks only one level of these nested submenus, so deeper levels are read but
    /// never visited.
    /// </summary>
    public List<RCESubmenu> submenus { get; set; }
}

public class RCEProduct
{
    public int id { get; set; }
    public int prio { get; set; }
    public string name { get; set; }
    public string description { get; set; }
    public RCEPrice price { get; set; }
    public string image { get; set; }
    /// <summary>
    /// min_quantity and max_quantity bound how many of the group's items may be picked. When both
    /// are zero, the importer records no bound.
    /// </summary>
    public List<RCEOptionGroups> option_groups { get; set; }
    public List<RCEOption> options { get; set; }
}

public class RCEPrice
{
    public decimal amount { get; set; }
    public decimal vat { get; set; }
}

public class RCEOptionGroups
{
    public int id { get; set; }
    public int option_id { get; set; }
    public string option_name { get; set; }
    public string name { get; set; }
    public int min_quantity { get; set; }
    public int max_quantity { get; set; }
    public string type { get; set; }
    public List<RCEItem> items { get; set; }
}

public class RCEItem
{
    public int id { get; set; }
    /// <summary>
    /// The importer uses product_id, not id, as the choice's external identifier.
    /// </summary>
    public int product_id { get; set; }
    public long untill_id { get; set; }
    public string name { get; set; }
    public decimal amount { get; set; }
    public decimal vat { get; set; }
}

public class RCEOption
{
    public int id { get; set; }
    public string name { get; set; }
    public RCEItem[] items { get; set; }
}
