using System;

namespace AlteDex
{
	/// <summary>
	/// One pool's entry in the pool database asset; the pools here are made at run time instead.
	/// </summary>
	[Serializable]
	public class F3DPoolContainer
	{
	}
}
