/// <summary>The car models; each car id names one.</summary>
public enum CarType
{
	MiniCooper,
	Sedan,
	Golf,
	Police,
	Ambulance,
	Hummer,
	Snowmobile,
	Ferrari,
	Boombox,
	Armored,
	Swordfish,
	Destroyer,
	RollsRoyce,
	TutorialSedan
}
