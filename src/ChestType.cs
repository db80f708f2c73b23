/// <summary>A chest's look: its rarity (ChestDef.ChestRarity, 0 to 3) or a special chest.</summary>
public enum ChestType
{
	Common,
	Rare,
	Epic,
	Legendary,
	Ad,
	Champion
}
