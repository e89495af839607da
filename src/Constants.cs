/*
 * Holds the module's version number as a compile-time string constant.
 */
namespace ZenbeFen.SDKModule.FFBlockModeEditor
{
	public sealed class Constants
	{
		public const string VersionNumber = "1.0.0.149";
	}
}
