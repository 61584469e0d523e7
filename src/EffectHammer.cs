/// <summary>
/// The hammer striking its card (see EffectOnCard).
/// </summary>
public class EffectHammer : EffectOnCard
{
}
