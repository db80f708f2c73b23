// Generated-code stand-ins: each formatter hands its type on to StandardResolver.

namespace MessagePack.Formatters
{
	public sealed class TutorialStepFormatter : StandardFormatter<global::TutorialStep> { }
}
