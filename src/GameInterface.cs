//多语言接口
public interface IDSImpl
{
    /// <summary>
    /// Returns a plain int rather than the IDS enum.
    /// </summary>
    int GetIDS();
}

//教学控制接口
public interface ITeacheControls
{
    void AddTeacheListening(EventDelegate.Callback BackCall);
    void RemoveTeacheListening();
}
