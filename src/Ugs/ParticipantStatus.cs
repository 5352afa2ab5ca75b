/*
 * Participant states are numbered from 1, so no member has the value 0.
 */
namespace Ugs
{
	public enum ParticipantStatus
	{
		Invited		= 1,
		Joined		= 2,
		Left		= 3,
		Declined	= 4,
	}
}
