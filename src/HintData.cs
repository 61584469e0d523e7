/// <summary>
/// Pairs two hint indices; the constructor sets both public fields.
/// </summary>
public class HintData
{
	public int HintIdx1;
	public int HintIdx2;

	public HintData(int hintIdx1, int hintIdx2)
	{
		HintIdx1 = hintIdx1;
		HintIdx2 = hintIdx2;
	}
}
