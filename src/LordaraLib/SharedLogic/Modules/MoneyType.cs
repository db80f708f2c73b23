namespace LordaraLib.SharedLogic.Modules
{
	public enum MoneyType
	{
		/// <summary>Hard money (MoneyModule.Real), bought in the premium shop.</summary>
		Hard,
		/// <summary>Soft money (MoneyModule.Ingame); hard money converts to it.</summary>
		Soft,
		HardCurrency = Hard,
		Real = Hard,
		RealMoney = Hard,
		Premium = Hard,
		SoftCurrency = Soft,
		Ingame = Soft
	}
}
