/*
 * Two choices: 0 does nothing, and 1 enables before playing.
 */
namespace AnimationOrTween
{
	public enum EnableCondition
	{
		DoNothing		= 0,
		EnableThenPlay	= 1,
	}
}
