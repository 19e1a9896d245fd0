/*
 * Named scope for tasks, passed to TaskManager by name; Global has an empty name and is the
 * initial CurrentScope.
 */
namespace Garvotor.Tasks.Model
{
    public class TaskScope
    {
        public static readonly TaskScope Global = new TaskScope(string.Empty);

        public TaskScope(string name)
        {
            Name = name;
        }

        public static TaskScope CurrentScope { get; set; } = Global;

        public string Name { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
