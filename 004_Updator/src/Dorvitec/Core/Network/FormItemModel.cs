namespace Dorvitec.Core.Network
{
    /// <summary>
    /// One field of a posted form.
    /// </summary>
    public class FormItemModel
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
