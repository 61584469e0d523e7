/// <summary>
/// The lightning striking its card (see EffectOnCard).
/// </summary>
public class EffectThunderbolt : EffectOnCard
{
}
