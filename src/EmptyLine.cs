/*
 * Supplies one shared EmptyLine marker instance; the private constructor prevents creating others.
 */
namespace ZenbeFen.SDKModule.FFBlockModeEditor
{
	/// <summary>
	/// EmptyLine.
	/// </summary>
	internal sealed class EmptyLine
	{
		private EmptyLine(){}

		public static readonly EmptyLine EmptyNode = new EmptyLine();
	}
}
