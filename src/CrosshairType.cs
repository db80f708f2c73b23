/// <summary>
/// Six crosshair kinds, with implicit values 0 (Cross) through 5 (Lock).
/// </summary>
public enum CrosshairType
{
	Cross,
	Cube,
	Melee,
	Sniper,
	Beam,
	Lock
}
