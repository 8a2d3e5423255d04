/*
 * Single-bit flags, powers of two, so they combine by bitwise OR.
 */
namespace InstallAssistant
{
	// MoveFile flags
	public enum MoveFileFlags
	{
		ReplaceExisting = 1,
		CopyAllowed  = 2,
		DelayUntilReboot  = 4,
		WriteThrough  = 8
	}

}
