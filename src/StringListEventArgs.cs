/// <summary>
/// Event data holding a string list; Items stays null until a caller assigns it.
/// </summary>
internal sealed class StringListEventArgs : System.EventArgs
{
    public System.Collections.Generic.List<string> Items;
    public StringListEventArgs()
    {
    }
}
