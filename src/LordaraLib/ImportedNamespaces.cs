// Namespaces that the game's files import but take no type from. Each holds one marker so that it exists.

namespace LordaraLib.Analytics
{
	/// <summary>
	/// Static and empty, so it can't be instantiated and adds no members; only its presence
	/// matters. Deleting it leaves a using directive for LordaraLib.Analytics with nothing to
	/// resolve to.
	/// </summary>
	internal static class ImportedNamespace
	{
	}
}

namespace LordaraLib.BattleLogic
{
	internal static class ImportedNamespace
	{
	}
}

namespace LordaraLib.BattleLogic.Abilities
{
	/// <summary>
	/// A marker in LordaraLib.BattleLogic does not declare its child namespaces, so
	/// LordaraLib.BattleLogic.Abilities needs its own.
	/// </summary>
	internal static class ImportedNamespace
	{
	}
}

namespace LordaraLib.BattleLogic.Utils
{
	internal static class ImportedNamespace
	{
	}
}

namespace LordaraLib.ConfigHelpers
{
	internal static class ImportedNamespace
	{
	}
}

namespace LordaraLib.CrossplatfomInput
{
	internal static class ImportedNamespace
	{
	}
}

namespace LordaraLib.DataForwarders
{
	internal static class ImportedNamespace
	{
	}
}

namespace LordaraLib.EconomySystem
{
	internal static class ImportedNamespace
	{
	}
}

namespace LordaraLib.Exceptions
{
	internal static class ImportedNamespace
	{
	}
}

namespace LordaraLib.JsonSerializable
{
	internal static class ImportedNamespace
	{
	}
}

namespace LordaraLib.Localization.ForLogic
{
	/// <summary>
	/// Every marker has the name ImportedNamespace; the names never clash because each copy sits in
	/// a different namespace.
	/// </summary>
	internal static class ImportedNamespace
	{
	}
}

namespace LordaraLib.Localization.ForView
{
	internal static class ImportedNamespace
	{
	}
}

namespace LordaraLib.LogicMessages
{
	internal static class ImportedNamespace
	{
	}
}

namespace LordaraLib.LogicUtils
{
	internal static class ImportedNamespace
	{
	}
}

namespace LordaraLib.LogicUtils.AIBT
{
	/// <summary>
	/// A using directive has to spell this namespace exactly, including case, for it to resolve.
	/// </summary>
	internal static class ImportedNamespace
	{
	}
}

namespace LordaraLib.ModulesClient
{
	internal static class ImportedNamespace
	{
	}
}

namespace LordaraLib.Purchasing.Screens
{
	internal static class ImportedNamespace
	{
	}
}

namespace LordaraLib.Serialization
{
	internal static class ImportedNamespace
	{
	}
}

namespace LordaraLib.Serialized
{
	internal static class ImportedNamespace
	{
	}
}

namespace LordaraLib.Serializer
{
	internal static class ImportedNamespace
	{
	}
}

namespace LordaraLib.ServerShared
{
	internal static class ImportedNamespace
	{
	}
}

namespace LordaraLib.SharedLogic.Api
{
	/// <summary>
	/// internal keeps the marker invisible to other assemblies.
	/// </summary>
	internal static class ImportedNamespace
	{
	}
}

namespace LordaraLib.SharedLogic.Common
{
	internal static class ImportedNamespace
	{
	}
}

namespace LordaraLib.SharedLogic.Debugging
{
	internal static class ImportedNamespace
	{
	}
}

namespace LordaraLib.SharedLogic.GameResults
{
	internal static class ImportedNamespace
	{
	}
}

namespace LordaraLib.SharedLogic.LogicSubsystem
{
	internal static class ImportedNamespace
	{
	}
}

namespace LordaraLib.SharedLogic.Messages
{
	internal static class ImportedNamespace
	{
	}
}

namespace LordaraLib.SharedLogic.Resources
{
	internal static class ImportedNamespace
	{
	}
}

namespace LordaraLib.SharedLogic.Settings
{
	internal static class ImportedNamespace
	{
	}
}

namespace LordaraLib.SharedModels
{
	internal static class ImportedNamespace
	{
	}
}

namespace LordaraLib.SharedModules
{
	internal static class ImportedNamespace
	{
	}
}

namespace LordaraLib.SimpleSettings
{
	internal static class ImportedNamespace
	{
	}
}

namespace Lordara.Modules
{
	/// <summary>
	/// Lordara.Modules is a separate root from LordaraLib, so the LordaraLib markers do not make it
	/// exist.
	/// </summary>
	internal static class ImportedNamespace
	{
	}
}

namespace Lordara.WinApp10
{
	internal static class ImportedNamespace
	{
	}
}

namespace SharedLogicBase.Sources
{
	internal static class ImportedNamespace
	{
	}
}

namespace SharedLogic.Data
{
	internal static class ImportedNamespace
	{
	}
}

namespace Consts
{
	/// <summary>
	/// Consts is a top-level namespace; declaring any type in it is enough for using Consts to
	/// compile.
	/// </summary>
	internal static class ImportedNamespace
	{
	}
}

namespace DesertWars.Menu
{
	/// <summary>
	/// Types in DesertWars do not make DesertWars.Menu exist; this marker does.
	/// </summary>
	internal static class ImportedNamespace
	{
	}
}

namespace DesertWars.UI
{
	internal static class ImportedNamespace
	{
	}
}

namespace DesertWars.Plugins.MainMenu.Protobuff
{
	internal static class ImportedNamespace
	{
	}
}

namespace DesertWars.Interfaces
{
	internal static class ImportedNamespace
	{
	}
}

namespace DesertWars.GameplayTesting
{
	/// <summary>
	/// To add another namespace to this list, write one more block of this same shape: the
	/// namespace and an empty internal static class.
	/// </summary>
	internal static class ImportedNamespace
	{
	}
}
