/*
 * Holds one feature toggle's name, description and active flag, all set at construction.
 */
namespace Game.Loading.Tasks
{
    public class Feature
    {
        public Feature(string name, string description, bool active)
        {
            Name = name;
            Description = description;
            Active = active;
        }

        public string Name { get; private set; }
        public string Description { get; private set; }
        public bool Active { get; private set; }
    }
}
