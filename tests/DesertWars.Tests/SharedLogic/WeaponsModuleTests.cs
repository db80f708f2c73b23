/*
 * Checks when weapons can be unlocked and upgraded, funding Rocket and Vulcan tokens through
 * MoneyModule and counting OnWeaponsChanged events.
 */
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using Xunit;

namespace DesertWars.Tests.SharedLogic
{
	public class WeaponsModuleTests : SharedLogicTest
	{
		private WeaponsModule Weapons
		{
			get { return Module<WeaponsModule>(); }
		}

		[Fact]
		public void UnlockingNeedsTheFirstLevelsCards()
		{
			var changed = 0;
			Weapons.OnWeaponsChanged.Subscribe(() => changed++);

			// Without Rocket tokens the unlock is refused and raises no change event.
			SharedLogicCommand.WeaponsModule.UnlockWeapon("Rocket");
			Assert.False(Weapons.IsWeaponUnlocked("Rocket"));

			// Of the 12 tokens added, 2 remain after unlocking, so unlocking spent 10 and put the
			// weapon at Rocket_0.
			Module<MoneyModule>().AddTokens("Rocket", 12);
			Assert.Equal(new[] { "Rocket" }, Weapons.HasWeaponReadyForUnlock());
			SharedLogicCommand.WeaponsModule.UnlockWeapon("Rocket");

			Assert.True(Weapons.IsWeaponUnlocked("Rocket"));
			Assert.Equal(2, Module<MoneyModule>().Tokens("Rocket"));
			Assert.Equal("Rocket_0", Weapons.GetUpgrade("Rocket").Id);
			Assert.Equal(1, changed);
		}

		[Fact]
		public void CardsForTheNextLevelMakeAWeaponReadyForUpgrade()
		{
			Assert.False(Weapons.HasWeaponReadyForUpgrade());
			// Adding exactly the next level's TokenPrice is what turns the readiness check true.
			Module<MoneyModule>().AddTokens("Vulcan", Weapons.GetNextOrLastUpgrade("Vulcan").TokenPrice);
			Assert.True(Weapons.HasWeaponReadyForUpgrade());
		}
	}
}
