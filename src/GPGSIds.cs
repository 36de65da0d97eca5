/// <summary>
/// Achievement identifiers kept as string constants, one per achievement; being const, their values
/// are copied into calling code when that code is compiled.
/// </summary>
public static class GPGSIds {
	public const string achievement_share_seller = "ACHIEVEMENT_ID_SHARE_SELLER";

	public const string achievement_5_star_restaurant = "ACHIEVEMENT_ID_5_STAR_RESTAURANT";

	public const string achievement_diner = "ACHIEVEMENT_ID_DINER";

	public const string achievement_food_truck = "ACHIEVEMENT_ID_FOOD_TRUCK";

	public const string achievement_snack_shack = "ACHIEVEMENT_ID_SNACK_SHACK";
}
