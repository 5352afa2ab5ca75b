/*
 * Room states run from Inviting (0) through AutoMatching and Connecting to Active (3).
 */
namespace Ugs
{
	public enum RoomStatus
	{
		Inviting	= 0,
		AutoMatching	= 1,
		Connecting	= 2,
		Active		= 3,
	}
}
