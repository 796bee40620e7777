// Stand-in for Rewired's mapping data records: InputAction (an action of the table, see ReInput.cs),
// InputMapCategory and InputLayout (map categories and per-controller-type layouts, by id and name).
namespace Rewired
{
    public enum InputActionType
    {
        Axis,
        Button
    }

    public sealed class InputAction
    {
        internal InputAction(int id, string name, string descriptiveName, InputActionType type, int categoryId)
        {
            this.id = id;
            this.name = name;
            this.descriptiveName = descriptiveName;
            this.type = type;
            this.categoryId = categoryId;
        }

        public int id { get; }
        public string name { get; }
        public string descriptiveName { get; }
        public InputActionType type { get; }
        public int categoryId { get; }
    }

    public sealed class InputMapCategory
    {
        internal InputMapCategory(int id, string name)
        {
            this.id = id;
            this.name = name;
        }

        public int id { get; }
        public string name { get; }
    }

    public sealed class InputLayout
    {
        internal InputLayout(int id, string name)
        {
            this.id = id;
            this.name = name;
        }

        public int id { get; }
        public string name { get; }
    }
}
