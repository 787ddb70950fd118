namespace Scan.DataTypes;

/// <summary>
/// An entry of a selection list: the value it stands for and the text shown for it. Both are
/// properties so lists can bind them by name (DisplayMemberPath, SelectedValuePath).
/// </summary>
public class ValueTextEntry<T>
{
    public T Value { get; set; } = default!;
    public string Text { get; set; } = "";
}
