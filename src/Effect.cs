/// <summary>
/// Pairs an EffectType with a progress value and a cooldown flag; the constructor sets only the
/// type.
/// </summary>
public class Effect{
	public EffectType type;
	public float progress;
	public bool isCooldown;
	public Effect(EffectType t) {
		type = t;
	}
}
