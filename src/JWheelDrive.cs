// Which wheels MotorControl drives.
public enum JWheelDrive
{
	Front,
	Back,
	All
}
