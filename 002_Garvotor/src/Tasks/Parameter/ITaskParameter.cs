/*
 * Read-write value slot shared by plain and reference task parameters.
 */
namespace Garvotor.Tasks.Parameter
{
    public interface ITaskParameter
    {
        object Value { get; set; }
    }
}
