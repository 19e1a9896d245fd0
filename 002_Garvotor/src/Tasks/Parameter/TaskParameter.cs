/*
 * A named task value; the name is fixed at construction while the value may change, and ToString
 * gives "name=value".
 */
namespace Garvotor.Tasks.Parameter
{
    public class TaskParameter : ITaskParameter
    {
        public TaskParameter(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }
        public object Value { get; set; }

        public override string ToString()
        {
            return string.Format("{0}={1}", Name, Value);
        }
    }
}
