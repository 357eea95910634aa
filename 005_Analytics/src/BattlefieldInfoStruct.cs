/// <summary>
/// Carries the selected battlefield id and an optional quit callback.
/// </summary>
public class BattlefieldInfoStruct
{
    public delegate void OnQuit();

    public BattlefieldInfoStruct.OnQuit m_CallbackOnQuit = null;
    public int m_SelectedBattlefieldId;
}
