namespace LordaraLib.SharedLogicClient
{
	/// <summary>The shared logic's formulas, imported with using static.</summary>
	public static class FormulaCalculator
	{
	}
}
