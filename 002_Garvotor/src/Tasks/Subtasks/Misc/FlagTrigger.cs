/*
 * Plain holder of one public boolean flag that callers set and read.
 */
namespace Garvotor.Tasks.Subtasks.Misc
{
	public class FlagTrigger
	{
		public bool Flag;
	}
}
