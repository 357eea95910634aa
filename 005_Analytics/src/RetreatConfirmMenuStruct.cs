/// <summary>
/// Holds the optional confirm and cancel callbacks for the retreat popup.
/// </summary>
public class RetreatConfirmMenuStruct
{
	public delegate void CallbackOnConfirm ();

	public CallbackOnConfirm m_CallbackOnConfirm;

	public delegate void CallbackOnCancel ();

	public CallbackOnConfirm m_CallbackOnCancel;

}
