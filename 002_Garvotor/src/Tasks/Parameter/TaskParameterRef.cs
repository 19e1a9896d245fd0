/*
 * Alias parameter whose every read and write goes to the named entry of the owning list at that
 * moment, so after Reset it sees the restored default and a missing name is created with null.
 */
namespace Garvotor.Tasks.Parameter
{
    public class TaskParameterRef : ITaskParameter
    {
        private readonly TaskParameterList parameters;
        private readonly string refName;

        public TaskParameterRef(string name, string refName, TaskParameterList parameters)
        {
            Name = name;
            this.refName = refName;
            this.parameters = parameters;
        }

        public string Name { get; private set; }

        public object Value
        {
            get { return parameters.Get(refName).Value; }
            set { parameters.Get(refName).Value = value; }
        }
    }
}
