/// <summary>
/// GA Item types.
/// </summary>
public sealed class GA_ItemTypes
{
    /// <summary>
    /// Category names kept as plain string constants.
    /// </summary>
    public const string Gameplay = "Gameplay";
    public const string Store = "Store";
}

/// <summary>
/// GA Currencies
/// </summary>
public sealed class GA_Currencies
{
    /// <summary>
    /// Currency names as string constants; the last four match the names of the StoreItemType
    /// members used by Inventory.
    /// </summary>
    public const string Dominos = "Dominos";
    public const string Lives = "Lives";
	public const string WorldKey = "WorldKey";
	public const string Bonus_Slowmo = "Bonus_Slowmo";
	public const string Bonus_Time = "Bonus_Time";
	public const string Dragon = "Dragon";
}
