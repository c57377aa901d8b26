/*
 * Adds nothing to GameButton and serves as a separate button type.
 */
using Assets.Scripts.Common;

namespace Assets.Scripts.Behaviour
{
	public class NextZoneButton : GameButton
	{
	}
}
