namespace id.go.torlator.fenlerio.khebat.Helper.Interfaces
{
    /// <summary>
    /// One combo box item: Value is bound as ValueMember, Description as DisplayMember.
    /// </summary>
    public class ComboBoxHelper
    {
        public ComboBoxHelper(string value, string description)
        {
            Value = value;
            Description = description;
        }

        public string Value { get; }
        public string Description { get; }
    }
}
