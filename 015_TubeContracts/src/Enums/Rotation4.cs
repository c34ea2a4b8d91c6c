/*
 * Values 0 to 3 stand for the four quarter-turn steps, from none to 270.
 */
namespace TubeContracts.Enums
{
    public enum Rotation4
    {
		RotationNone,
		Rotation90,
		Rotation180,
		Rotation270,
	}
}
