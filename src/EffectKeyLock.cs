/// <summary>
/// The key opening its bundles (see EffectOnCard).
/// </summary>
public class EffectKeyLock : EffectOnCard
{
}
